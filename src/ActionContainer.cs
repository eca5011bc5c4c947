using System;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// One outside task counter of the HUD: its "done/total" text and the check shown once all are done.
/// </summary>
[Serializable]
public class ActionContainer
{
    public Image check;
    public TMP_Text info;
}
