// Gives a renderer its own material and sets its render queue: DepthAdjustment as such (the name the renderer-only callers use).
public class RendererDepthAdjustment : DepthAdjustment
{
}
