/*
 * Plays a receive animation at once and shows or hides the held basket after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NunReciever : MonoBehaviour
{
    [Header("Main Components")]
    [SerializeField] private GameObject basket;
    [Header("Settings")]
    [SerializeField] private float timeToPutBasket = 1;

    private Animator anim;


    private void Awake() {
        anim = GetComponent<Animator>();
        // Hidden at start, so the basket appears only after SetNunBasket(true).
        basket.SetActive(false);
    }

    public void SetNunBasket(bool withBasket)
    {
        anim.SetBool("Receive", withBasket);

        // Each call starts its own coroutine, so after quick repeated calls the basket follows
        // whichever delay ends last.
        StartCoroutine(SetBasket(withBasket));
    }

    IEnumerator SetBasket(bool withBasket)
    {
        yield return new WaitForSeconds(timeToPutBasket);
        basket.SetActive(withBasket);
    }


   
}
