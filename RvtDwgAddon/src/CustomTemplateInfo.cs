/*
 * Plain record of binary data with hash and uid guids, both starting empty.
 */
using Autodesk.AdvanceSteel.Modelling;
using System;

namespace RvtDwgAddon
{
    class CustomTemplateInfo
    {
        public byte[] _binaryData;
        public Guid _hash = Guid.Empty;
        public Guid _uid = Guid.Empty;
    };
}
