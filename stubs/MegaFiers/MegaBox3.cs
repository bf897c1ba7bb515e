// Stand-in for the MegaFiers bounding box type; the game only names the type.
public class MegaBox3
{
}
