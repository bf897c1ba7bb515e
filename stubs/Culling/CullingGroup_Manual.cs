// Stand-in for the culling package's manual culling group; the game only names the type.
public class CullingGroup_Manual
{
}
