/*
 * Global static holder of the currently selected Modification. Select and Reset replace it and
 * notify ModificationChanged subscribers, with Reset passing null.
 */
using System;

public class SelectedModificationHolder
{
    public static event Action<Modification> ModificationChanged;

    public static Modification Modification { get; private set; }

    public static EffectResults GetResults()
    {
        if (Modification == null)
        {
            // With nothing selected, callers get a new empty EffectResults rather than null.
            return new EffectResults();
        }

        return Modification.GetEffectResults();
    }

    public static void Select(Modification modification)
    {
        Modification = modification;

        if (ModificationChanged != null)
        {
            ModificationChanged(Modification);
        }
    }

    public static void Reset()
    {
        Modification = null;

        if (ModificationChanged != null)
        {
            ModificationChanged(Modification);
        }
    }
}
