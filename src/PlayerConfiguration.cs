/*
 * Holds movement tuning for the player: minimum and maximum walk speed, run speed cap,
 * acceleration and whether running is allowed.
 */
using UnityEngine;public class PlayerConfiguration{[Tooltip("La velocidad minima de caminar")]
public float walkMinSpeed=2;
[Tooltip("La velocidad maxima a caminar")]
public float walkSpeedLimit=3;
[Tooltip("La velocidad maxima a correr")]
public float runSpeedLimit=5;
[Tooltip("Velocidad de aceleración")]
public float aceleration=2;
[Tooltip("¿Puede correr?")]
public bool canRun=true;}
