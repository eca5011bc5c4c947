/*
 * Serializable settings for one section, edited in the Inspector: the number of days, the final
 * event and day-ending style picked from the nested enums, the starting money and an expected
 * clarity value.
 */
using UnityEngine;

[System.Serializable]
public class Chapter2SectionSettings
{
    [Tooltip("Numero de días que va a durar esta seccion")]
    public int daysNumber;

    [Tooltip("Evento que se mostrará al completar la seccion")]
    public FinalSectionEvents FinalSectionEvent;

    [Tooltip("Se coloca la manera en que se va a acabar el dia")]
    public WaysToEndDay WayToEndDay;

    [Tooltip("Dinero inicial de la seccion")]
    public int startMoney;

    /// <summary>
    /// Range limits the Inspector field to 10–800, but values set from code are not clamped.
    /// </summary>
    [Tooltip("Numero de Claridad esperada")]
    [Range(10, 800)]
    public float claritySpected;

    public enum FinalSectionEvents
    {
        JeanneFirstPregnant,
        JeanneLostSon,
        JeanneAfterTwoSons,
        UncleDie,
        GastonSick,
        FatherDie,
        GastonDie
    }
    public enum WaysToEndDay
    {
        NormalFade,
        GastonComes
    }
}
