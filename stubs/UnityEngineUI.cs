// Stand-in for Unity's UI Image: the sprite and colour that a digit shows.
namespace UnityEngine.UI;

public class Image : Component
{
    public Sprite sprite;
    public Color color = new Color(1f, 1f, 1f, 1f);
}
