/*
 * Plain holder of public doubles for a picture's X, Y, Z, Omega, Phi, Kappa and a ground0_Z value.
 */
namespace EasyStereoscopicView
{
    internal class EoInfo
    {
        public double pic_eo_X;
        public double pic_eo_Y;
        public double pic_eo_Z;
        public double pic_eo_Omega;
        public double pic_eo_Phi;
        public double pic_eo_Kappa;
        public double ground0_Z;
    }
}
