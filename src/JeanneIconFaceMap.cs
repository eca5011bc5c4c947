/*
 * Moves a face icon on the minimap UI to one of six local positions set in the Inspector, chosen
 * by place. Awake caches the icon's RectTransform, so SetInMap depends on Awake having run first.
 * A Places value without a case only logs an error and leaves the icon where it was.
 */
using UnityEngine;

public class JeanneIconFaceMap : MonoBehaviour
{
    [Header("Positions in map")]
    [SerializeField] private Vector3 studioPos = new Vector3();
    [SerializeField] private Vector3 HallwayPos = new Vector3();
    [SerializeField] private Vector3 kitchenPos = new Vector3();
    [SerializeField] private Vector3 vineyardsPos = new Vector3();
    [SerializeField] private Vector3 castleEntrancePos = new Vector3();
    [SerializeField] private Vector3 sickRoomsPos = new Vector3();

    /// <summary>
    /// Filled in Awake from this object's RectTransform, and SetInMap relies on it being set.
    /// </summary>
    private RectTransform jeanneFaceRectTransform = null;

    private void Awake()
    {
        this.jeanneFaceRectTransform = this.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Metodo que coloca a juana en el mini-mapa(La cara de jeanne)
    /// </summary>
    /// <param name="currentPlaceToSet">El lugar al que se quiere dirigir</param>
    public void SetInMap(Places currentPlaceToSet)
    {
        // localPosition is relative to the icon's parent, so the stored vectors are in the
        // parent's space; for example, Places.Crops uses vineyardsPos.
        switch (currentPlaceToSet)
        {
            case Places.Hallway:
                jeanneFaceRectTransform.localPosition = HallwayPos;
                break;
            case Places.Kitchen:
                jeanneFaceRectTransform.localPosition = kitchenPos;
                break;
            case Places.Studio:
                jeanneFaceRectTransform.localPosition = studioPos;
                break;
            case Places.Crops:
                jeanneFaceRectTransform.localPosition = vineyardsPos;
                break;
            case Places.SickRooms:
                jeanneFaceRectTransform.localPosition = sickRoomsPos;
                break;
            case Places.CastleEntrance:
                jeanneFaceRectTransform.localPosition = castleEntrancePos;
                break;
            default:
                Debug.LogError("Se selecciono un lugar invalido para posicionar la cabeza de juana");
                break;
        }
    }
}
