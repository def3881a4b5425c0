// Stand-in of the host platform (not STOR's code): the platform's general enumeration entity (code and name).
using System;
using System.Runtime.Serialization;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Common.Kernel;
using GEst.Description;
using GEst.Expression;

namespace GEst.Common
{
    [Serializable]
    public class ENUMS : VCLibDataObject
    {
        public const string aEnumsID = "EnumsID";
        public const string aCode = "Code";
        public const string aName = "Name";
        public const string _Entity = "GEst.ENUMS";

        public ENUMS() : base(_Entity) { }
        protected ENUMS(string DataName) : base(DataName) { }
        protected ENUMS(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected ENUMS(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) { return new ENUMS(od, apartment, pkValue); }
        protected override BaseObject KernelGetObject() { return new ENUMS(DataName); }

        public StringField Code { get { return (StringField)Fields[aCode]; } }
        public StringField Name { get { return (StringField)Fields[aName]; } }

        public static readonly StepString siaCode = new StepString(aCode);
        public static readonly StepString siaName = new StepString(aName);
    }
}
