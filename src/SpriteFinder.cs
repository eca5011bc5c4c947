/*
 * Loads sprites from Resources by path, either from a chapter folder (chapter 2 and name "Door"
 * give Chapter2/StreamingSprites/Door) or from the common folder, logging an error and returning
 * null when nothing is found.
 */
using UnityEngine;
public class SpriteFinder{private const string PATH="Chapter{0}/StreamingSprites/{1}";
private const string commonsPATH="Common/StreamingSprites/{0}";
public Sprite Get(int chapter,string name){
Sprite spr=Resources.Load<Sprite>(string.Format(PATH,
chapter,name));if(spr==null){
Debug.LogError("SPRITE NOT FOUND");
return null;
}
return spr;}
public Sprite GetFromCommons(string name){
Sprite spr=Resources.Load<Sprite>(string.Format(commonsPATH,name));
if(spr==null){
Debug.LogError("SPRITE NOT FOUND");
return null;}
return spr;
}
/// <summary>
/// Scans every sprite loaded from that path; the last one with a matching name wins, and null comes
/// back if none matches.
/// </summary>
public Sprite GetFromAtlas(int chapter,string atlasName,
string spriteName){Sprite[] sprites=Resources.LoadAll<Sprite>(string.Format(PATH,chapter,atlasName));
if(sprites==null){Debug.LogError("ATLAS NOT FOUND");
return null;}Sprite returnSprite=null;
for(int i=0;
i<sprites.Length;
i++){
if(sprites[i].name==spriteName){
returnSprite=sprites[i];
}}return returnSprite;
}}
