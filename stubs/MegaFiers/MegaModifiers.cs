// Stand-in for the MegaFiers mesh-deformation modifier set; the game only names the type.
public class MegaModifiers
{
}
