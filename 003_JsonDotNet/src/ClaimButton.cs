using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no behaviour; claiming is handled by QuestRightSide.ClaimButtonPressed and
/// QuestSetter.ClaimButtonPressed.
/// </summary>
public class ClaimButton : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
