// Stand-in for LeanTween's LeanTweenExt: the extension-method forms of LeanTween's tweens.
using UnityEngine;

public static class LeanTweenExt
{
    public static LTDescr LeanAlpha(this GameObject gameObject, float to, float time) => LeanTween.alpha(gameObject, to, time);

    public static LTDescr LeanMoveLocalX(this GameObject gameObject, float to, float time) => LeanTween.moveLocalX(gameObject, to, time);
    public static LTDescr LeanMoveLocalX(this Transform transform, float to, float time) => LeanTween.moveLocalX(transform.gameObject, to, time);
    public static LTDescr LeanMoveX(this Transform transform, float to, float time) => LeanTween.moveX(transform.gameObject, to, time);
}
