/*
 * Intro fade screen that jumps straight to Main when First Launch is TRUE; otherwise it loads Main
 * once WhiteOutEnded is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WhiteOut : MonoBehaviour
{
	void Start()
	{
		var currentLang = PlayerPrefs.GetString("First Launch");
		Debug.Log( "WhiteOut.Start: CheckFirstLaunch: "+ currentLang );
		if ( currentLang != null && currentLang.Equals("TRUE") )
		{
			SceneManager.LoadScene("Main");
		}
	}

    public void SkipIntro()
    {
        // GameObject.Find needs an active object named exactly WhiteOut.
        Animator anim = GameObject.Find("WhiteOut").GetComponent<Animator>();
        anim.SetTrigger("WhiteOutTrigger");
    }

    public void WhiteOutEnded ()
    {
        SceneManager.LoadScene("Main");
    }
}
