/*
 * Registers the STOR schema with the starter passed in: BeforeStart registers the schema's entity
 * object types, Start adds its server components under their keys, and the remaining lifecycle
 * hooks do nothing.
 */
using System;
using GEst;
using GEst.Common;
using GEst.Configuration;
using STOR.Entities;
using VCLib.Common;

namespace STOR.Server
{
    public class SchemaServerStarter : VCLib.Common.SchemaStarter
    {
        /// <summary>
        /// Returned by Name and used as the schema part of every component key built here and in
        /// StorageProcessHolder.Key.
        /// </summary>
        public const String SchemaName = "STOR";

        #region Runtime Properties/Methods

        #region SchemaStarter Members

        public override String Name
        {
            get { return SchemaName; }
        }

        public SchemaServerStarter(GEst.Common.Starter starter)
            : base(starter)
        {
        }

        public override void BeforeStart()
        {
            SchemaEntities.RegisterObjectTypes(starter);
        }

        public override void Start()
        {
            // MarkProcessHolder is registered as Shared; the others with the default startup type.
            starter.AddComponent(MarkProcessHolder.Key, typeof(MarkProcessHolder), StartupType.Shared);

            starter.AddComponent(new ComponentKey(Name, "ImportProcessHandler"), typeof(ImportProcessHandler));
            // Binds StorageProcessHolder.Key to DefaultStorageProcessHolder, because
            // StorageProcessHolder itself is abstract and cannot be created.
            starter.AddComponent(StorageProcessHolder.Key, typeof(DefaultStorageProcessHolder));
            starter.AddComponent(StorageHolder.Key, typeof(DefaultStorageHolder));
            starter.AddComponent(new ComponentKey(Name, "ConfigurationHandler"), typeof(ConfigurationHandler));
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


        #endregion

        #endregion
    }
}
