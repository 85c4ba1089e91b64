// Stand-in for OpenCvSharp's IplImage, which no registry serves here. PhotoClass only declares
// fields and a property of this type and calls none of its members, so it stays empty.
namespace OpenCvSharp
{
    public class IplImage
    {
    }
}
