/*
 * Shows a pooled icon on interactable objects when they announce an icon state. Awake builds the
 * pool, exposes its Load and UnLoad through static delegates, and subscribes OnIconState after a
 * delay, removing the handler first so it is not added twice. PooledGos pairs each pooled icon
 * with the object it marks, so this handler gives one object at most one icon.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class SpriteIconPool : MonoBehaviour{
private readonly PoolSystem.ObjectSettings<PoolSystem.Object> Setup = new(PoolSystem.Object.Icons);
private readonly List<Tuple<GameObject,GameObject>> PooledGos=new();
public static Func<PoolSystem.ObjectSettings<PoolSystem.Object>, GameObject> Load;
public static Action<PoolSystem.Object, GameObject> UnLoad;
public PoolSystem.Object[]poolObject;
private PoolSystem.Pool<PoolSystem.Object>pool;
private GameObject pooledGo;
private bool wasDisabled;
private void Awake(){pool=new
PoolSystem.Pool<PoolSystem.Object>(poolObject,transform);
Load+=pool.Load;
UnLoad+=pool.UnLoad;if(InteractuableObjectBase.IconState!=null){
InteractuableObjectBase.IconState-=OnIconState;
}new Helper.CooperativeThreading.DelayCall(2,()=>{InteractuableObjectBase.IconState-=OnIconState;InteractuableObjectBase.IconState+=OnIconState;},this,out _);
}private void OnDestroy(){
// Clears the static delegates so they no longer point at this pool.
Load=null;UnLoad=null;
}
/// <summary>
/// On show, a parent that already has an entry is skipped; otherwise an icon is loaded with Setup
/// and paired with it. On hide, the entry's icon is hidden and the pair removed.
/// </summary>
private void OnIconState(ActionsObjectsInteractuable action, Transform parent, bool isActive){
if(isActive){
for(int i=0;i<PooledGos.Count;
i++){
if(PooledGos[i].Item2==parent.gameObject){
return;
}}pooledGo=
pool.Load(Setup);PooledGos.Add(new(pooledGo,parent.gameObject));
if(pooledGo.TryGetComponent(out SpriteIcon icon)){
icon.ShowIcon(action,parent,true);
}}else{
for(int i=0;i<
PooledGos.Count;
i++){if(PooledGos[i].Item2==parent.gameObject){
if(PooledGos[i].Item1.TryGetComponent(out SpriteIcon icon)){icon.HideIcon();
PooledGos.RemoveAt(i);
}else return;
}}}}
private void OnEnable(){
if(wasDisabled){
InteractuableObjectBase.IconState-=OnIconState;
InteractuableObjectBase.IconState+=OnIconState;
wasDisabled=false;
}}
private void OnDisable(){
InteractuableObjectBase.IconState-=OnIconState;
wasDisabled=true;
}}
