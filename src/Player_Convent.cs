/*
 * Tracks health and spirituality. A positive amount lowers health but raises spirituality.
 */
using UnityEngine;

public class Player_Convent : MonoBehaviour
{
    [SerializeField] int spirituality;
    [SerializeField] int health;

    public void ChangeHealth(int amountHealt)
    {
        health -= amountHealt;
    }

    public void ChangeSpirituality(int amountSpirituality)
    {
        spirituality+= amountSpirituality;
    }


    
}
