// Render queues of the Spine characters drawn among the NGUI panels.
public static class Depth
{
	public const int Monster = 3050;
	public const int PritevioGeneral = 3100;
	public const int TopMostSimple = 4000;
}
