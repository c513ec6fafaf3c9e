// Stand-in for the VIGIL DVR server's RegistrySettings class: the remote DIO device types.
namespace Vigil.Dvr.Server
{
    public static class RegistrySettings
    {
        public enum RemoteDIOType
        {
            None,
            Garbenia
        }
    }
}
