/*
 * Serializable per-door data. DoorBehaviour.SetDoor reads only keyId and treats 0 and 11 as
 * needing no key.
 */
using UnityEngine;

[System.Serializable]
public class DoorSettings
{
    //Una puerta determinada sus requisitos
    //Originales
    [Tooltip("Esta puerta que tipo de llave va a tener para abrir, si es 0 no necesita llave")]
    public int keyId;
    [Tooltip("Esta es la habitacion donde se encuentra la puerta")]
    public Places placeIn;
    [Tooltip("Esta es la habitacion donde se va a ir si se cruza la puerta")]
    public Places placeOut;
}
