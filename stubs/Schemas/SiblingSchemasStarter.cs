// Stand-in of the platform's sibling schemas (not STOR's code): registers the classes of the PHARM, EHR and VCLib
// entities STOR uses, so that objects of those entities are made as these classes.
using GEst.Common;
using VCLib.Entities;

namespace PHARM.Entities
{
    public class SiblingSchemasStarter : VCLib.Common.SchemaStarter
    {
        public SiblingSchemasStarter(Starter starter) : base(starter) { }

        public override string Name => "PHARM";

        public override void BeforeStart()
        {
            base.BeforeStart();
            starter.RegisterObjectType(BILL_OF_GOODS._Entity, typeof(BILL_OF_GOODS));
            starter.RegisterObjectType(PRODUCT_FORM._Entity, typeof(PRODUCT_FORM));
            starter.RegisterObjectType(PACKAGE_TYPE._Entity, typeof(PACKAGE_TYPE));
            starter.RegisterObjectType(C_TRN._Entity, typeof(C_TRN));
            starter.RegisterObjectType(C_MNN._Entity, typeof(C_MNN));
            starter.RegisterObjectType(SERIES._Entity, typeof(SERIES));
            starter.RegisterObjectType(COUNTRY._Entity, typeof(COUNTRY));
            starter.RegisterObjectType(MEDICATION_FORMS._Entity, typeof(MEDICATION_FORMS));
            starter.RegisterObjectType(EHR.Entities.EHR_RUS_9A9G09E8KL._Entity, typeof(EHR.Entities.EHR_RUS_9A9G09E8KL));
            starter.RegisterObjectType(BASE_USERS._Entity, typeof(BASE_USERS));
            starter.RegisterObjectType(IDENTITY._Entity, typeof(IDENTITY));
            starter.RegisterObjectType(BASE_KKM_SETTINGS.entityName, typeof(BASE_KKM_SETTINGS));
            starter.RegisterObjectType(COMMON_GEN_NUMBERS._Entity, typeof(COMMON_GEN_NUMBERS));
        }
    }
}
