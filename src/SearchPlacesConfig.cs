/*
 * Serializable set of KeysConfig entries, one per searchable location, grouped by room.
 * SearchPlaceManager hands each one to the search place at a fixed child index.
 */
using UnityEngine;
[System.Serializable]
public class SearchPlacesConfig
{
    [Header("Music")]
    public KeysConfig musicFurniture;

    [Header("Studio")]
    public KeysConfig studioDesk;
    
    [Header("Fencing")]
    public KeysConfig fencingLocker;

    [Header("Kitchen")]
    public KeysConfig kitchenShelf;
    
    [Header("Attic")]
    public KeysConfig AttickBooks;
    
    [Header("Living")]
    public KeysConfig teachersPocket;

    /// <summary>
    /// The three entries for this room map to indices 6 to 8.
    /// </summary>
    [Header("BoysRoom")]
    public KeysConfig boysDrawerLeft;
    public KeysConfig boysDrawerRight;
    public KeysConfig boysCloset;
    
    [Header("GirlsRoom")]
    public KeysConfig girlsReadTable;
    public KeysConfig girlsDrawer;
    public KeysConfig girlsDesk;

}
