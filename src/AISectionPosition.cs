/*
 * Serializable data record for one step of a character's route: the room, the spawn and end
 * positions, the behaviour to run, the key to show, the room that advances it, and the entry door
 * number.
 */
using UnityEngine;
[System.Serializable]
public class AISectionPosition 
{
    [Tooltip("Habitacion donde estará")]
    public Places place;

    [Tooltip("Posicion en la que se spawneara Audet")]
    public Vector3 initPosition;

    [Tooltip("Posicion final")]
    public Vector3 finalPosition;

    [Tooltip("Que comportamiento va a realizar Audet")]
    public Audet_Behaviour behaviour;

    [Tooltip("Que llave se va a mostrar?")]
    public Keys keyToShow;

    [Tooltip("Si el jugador entra a esta habitacion Audet avanza de recorrido")]
    public GameObject roomToAdvanceAudet;

    [Tooltip("Número de la puerta donde Audet va a realizar la transicion de entrada")]
    public int doorToTransition;
}
