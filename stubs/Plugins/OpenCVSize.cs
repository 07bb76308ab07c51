// Stand-in for OpenCVForUnity's Size: a width and height in doubles.
namespace OpenCVForUnity
{
    public class Size
    {
        public double width;
        public double height;

        public Size(double width, double height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
