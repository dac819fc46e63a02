/// <summary>
/// Quadratic ease-out: with start 0, end 1 and value 0.5 it returns 0.75.
/// </summary>
public static class Easing
{
    public static float easeOutQuad(float start, float end, float value)
    {
        end -= start;
        return -end * value * (value - 2) + start;
    }
}
