// Stand-in for the culling package's automatic culling area; the game only names the type.
public class CullingArea_Auto
{
}
