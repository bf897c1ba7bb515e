// Stand-in for NGUI's UISprite: a widget showing an image (art is not drawn here).
public class UISprite : UIWidget
{
}
