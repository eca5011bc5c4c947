// Stand-in for LeanTween's LeanTweenType: the ease curves src/ names (LTDescr computes them).
public enum LeanTweenType
{
    linear, easeInCubic, easeInOutSine, easeInOutExpo, easeInOutBack, punch
}
