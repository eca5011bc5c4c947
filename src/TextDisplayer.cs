/*
 * Each CountCity call shows the next city and date entry in the TextMeshPro; after the last entry
 * it shows a blank and starts over from the first.
 */
using System;
using UnityEngine;
using TMPro;
public class TextDisplayer : MonoBehaviour{
[SerializeField]
private String[] ciudad_y_fecha;
private TextMeshPro texto;
int ciudad;
bool isShown;
private void Awake(){
texto=GetComponent<TextMeshPro>();
}
public void CountCity(){
isShown=true;
if(isShown){
if(ciudad>0&&ciudad==ciudad_y_fecha.Length){
isShown=false;
texto.text=" ";
ciudad=0;
return;
}
texto.text=ciudad_y_fecha[ciudad];
Debug.Log(ciudad_y_fecha);
ciudad++;
isShown=false;
}}}
