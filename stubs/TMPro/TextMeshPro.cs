// Stand-in for TextMeshPro's TextMeshPro: the text component placed in the world.
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
