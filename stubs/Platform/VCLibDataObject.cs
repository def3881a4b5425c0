// Stand-in of the host platform (not STOR's code): the base of the schemas' entity classes.
using System;
using System.Runtime.Serialization;
using GEst.Description;

namespace GEst.Common.Kernel
{
    [Serializable]
    public class VCLibDataObject : BaseObject
    {
        protected VCLibDataObject(string DataName) : base(DataName) { }
        protected VCLibDataObject(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected VCLibDataObject(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
