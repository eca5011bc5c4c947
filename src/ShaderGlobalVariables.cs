/*
 * Every frame, in edit mode too, copies the serialized screen mask, dirt and cinematic settings
 * into global shader floats, so any shader reading those names sees the same values and inspector
 * edits show at once.
 */
using UnityEngine;
[ExecuteInEditMode]
public class ShaderGlobalVariables : MonoBehaviour{[SerializeField]
private float screenX=0.5f;
[SerializeField]
private float screenY=0.5f;
[SerializeField]
private float aspectRatio=1.77777778f;
[SerializeField]
private float maskSize=0.85f;
[SerializeField]
private float maskFalloff=1.5f;
[SerializeField]
private float hideMask;
[SerializeField]
private float toggleMask;
[SerializeField]
private float dirtLevel;
[SerializeField]
private float cinematicOn;
private void Update(){Shader.SetGlobalFloat("_screenX",screenX);
Shader.SetGlobalFloat("_screenY",screenY);
Shader.SetGlobalFloat("_aspectRatio",
aspectRatio);
Shader.SetGlobalFloat("_maskSize",
maskSize);
Shader.SetGlobalFloat("_maskFalloff",
maskFalloff);
Shader.SetGlobalFloat("_hideMask",hideMask);
Shader.SetGlobalFloat("_toggleMask",
toggleMask);
Shader.SetGlobalFloat("_dirtLevel",dirtLevel);
Shader.SetGlobalFloat("_cinematicOn",
cinematicOn);
}}
