/*
 * Holds one radar sample as a plain pair of angle and dis values.
 */
namespace Camera
{
    class RadarData
    {
        public double angle;
        public double dis;
    }
}
