/*
 * Serializable subclass of VCLibDataObject that adds no members; its three protected constructors,
 * usable only from derived classes, just pass a data name, a description with apartment and key,
 * or serialization data on to the base.
 */
using System;
using System.Runtime.Serialization;
using GEst.Description;
using VCLib.Entities;
using GEst.Common;
using GEst.Common.Kernel;

namespace STOR.Entities
{
  [Serializable]
  public class STORDataObject : VCLibDataObject
  {
    protected STORDataObject(string DataName) : base(DataName)
    {
    
    }

    protected STORDataObject(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue)
    {

    }

    protected STORDataObject(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      
    }
  }
}
