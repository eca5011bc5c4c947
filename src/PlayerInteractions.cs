/*
 * Attaches to an object but defines no behavior in Start or Update.
 */
using UnityEngine;
using UnityEngine.InputSystem;
public class PlayerInteractions : MonoBehaviour{private void Start(){}private void Update(){}}
