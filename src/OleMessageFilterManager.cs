using System.Runtime.InteropServices;
using ggx.DataTypes;

namespace ClassLib
{
    public static class OleMessageFilterManager
    {
        [DllImport("ole32.dll", PreserveSig = false)]
        private static extern void CoRegisterMessageFilter(IOleMessageFilter lpMessageFilter, out IOleMessageFilter lplpMessageFilter);

        /// <summary>
        /// Registers the filter for the calling thread and returns the one it replaces.
        /// </summary>
        public static IOleMessageFilter Register(IOleMessageFilter filter)
        {
            IOleMessageFilter oldFilter;
            CoRegisterMessageFilter(filter, out oldFilter);
            return oldFilter;
        }
    }
}
