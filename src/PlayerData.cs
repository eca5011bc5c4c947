/*
 * Shared state the player components read and write: the active Animator and its transform, facing
 * flags, rotation lock and input manager.
 */
using UnityEngine;[System.Serializable]
public class PlayerData{
[Tooltip("Animator actual a usar")]
public Animator myAnim;
[Tooltip("Character que esta siendo utilizado")]
public Transform currentCharacter;
[Tooltip("Rotacion invertida?")]
public bool invertedRotation;
[Tooltip("Mira hacia la izquierda?")]
public bool lookRight;
public MouseInputManager inputManager;
[Tooltip("Puede rotar?")]
public bool canRotate=true;
}
