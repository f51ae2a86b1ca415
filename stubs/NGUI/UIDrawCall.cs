// Stand-in for NGUI 3.x UIDrawCall: only its Clipping enum (nothing is drawn).
public class UIDrawCall
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
}
