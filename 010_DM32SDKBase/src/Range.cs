/*
 * Plain data for one flow range of a device: an ID, the owning device's name, a name and a set of
 * double values. The long constructor fills ID, the names, N, K, K1 to K4 and MF. G, F, A to D
 * stay 0 and IsPolynomial stays false until set through their properties. ToString shows the name
 * and ID.
 */
namespace DM32SDKBase
{
    public sealed class Range
    {
        public Range()
        {

        }

        public Range(string device, int id, string name, double n, double k, double k1, double k2, double k3, double k4, double mf)
        {
            ID = id;
            DeviceName = device;
            Name = name;
            N = n;
            K = k;
            K1 = k1;
            K2 = k2;
            K3 = k3;
            K4 = k4;
            MF = mf;
        }

        public int ID { get; set; }
        public string DeviceName { get; set; }
        public string Name { get; set; }
        public double N { get; set; }
        public double K { get; set; }
        public double K1 { get; set; }
        public double K2 { get; set; }
        public double K3 { get; set; }
        public double K4 { get; set; }
        public double MF { get; set; }
        public double G { get; set; }
        public double F { get; set; }
        public double A { get; set; }
        public double B { get; set; }
        public double C { get; set; }
        public double D { get; set; }
        public bool IsPolynomial { get; set; }

        public override string ToString()
        {
            return string.Format("Range: {0} ID: {1}", Name, ID);
        }
    }
}
