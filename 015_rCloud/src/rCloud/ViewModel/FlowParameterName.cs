/*
 * Thirteen flow parameter names, given as short letter codes.
 */
namespace rCloud.ViewModel
{
    public enum FlowParameterName
    {
        N,
        K,
        K1,
        K2,
        K3,
        K4,
        MF,
        A,
        B,
        C,
        D,
        F,
        G

    }
}
