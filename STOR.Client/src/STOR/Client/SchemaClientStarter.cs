/*
 * Plugs the STOR schema into the shared starter under the name "STOR". BeforeStart registers the
 * STOR entity object types with the starter, and Start then registers the client modules and the
 * storage holder as components by key. The other lifecycle hooks are empty.
 */
using GEst.Common;

namespace STOR.Client
{
    public class SchemaClientStarter :  VCLib.Common.SchemaStarter    
    {
        public SchemaClientStarter(Starter starter)
            : base(starter)
        { 
        }

        public override string Name
        {
            get { return "STOR"; }
        }

        public override void BeforeStart()
        {
            // This runs before Start, so the entity types are registered with the starter before
            // any component is added.
            STOR.Entities.SchemaEntities.RegisterObjectTypes(this.starter);
        }

        /// <summary>
        /// Each module is registered under its own Key; the keys must differ for all the modules
        /// to be added.
        /// </summary>
        public override void Start()
        {
            starter.AddComponent(ContractClientModule.Key, typeof(ContractClientModule));
            starter.AddComponent(ImportClientModule.Key, typeof(ImportClientModule));
            starter.AddComponent(PeriodClosingClientModule.Key, typeof(PeriodClosingClientModule));
            starter.AddComponent(MarkClientModule.Key, typeof(MarkClientModule));
            // The storage entries are keyed by StorageClientModule.Key and StorageHolder.Key, but
            // the registered types are DefaultStorageClientModule and DefaultStorageHolder.
            starter.AddComponent(StorageClientModule.Key, typeof(DefaultStorageClientModule));
            starter.AddComponent(STOR.Entities.StorageHolder.Key, typeof(STOR.Entities.DefaultStorageHolder));
        }

        public override void AfterStart()
        {
        }

        public override void BeforeStop()
        {
        }

        public override void Stop()
        {
        }
    }
}
