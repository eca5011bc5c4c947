using UnityEngine;public class SwitchPlayer : MonoBehaviour{[SerializeField]
private PlayerController[] playersInfo;public void ChangePlayer(int playerSelectedId){}}
