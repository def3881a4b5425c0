// Stand-in of the platform's sibling schema VCLib (not STOR's code): the entity VCLib.COMMON_GEN_NUMBERS, as STOR uses it.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using GEst.Common;
using GEst.Common.Database;
using GEst.Common.Fields;
using GEst.Common.Kernel;
using GEst.Description;
using GEst.Expression;

namespace VCLib.Entities
{
    /// <summary>
    /// Нумератор: a counter per entity name and number name, LastNumber being the last number handed out.
    /// </summary>
    [Serializable]
    public class COMMON_GEN_NUMBERS : VCLibDataObject
    {
        #region Names
        public const string aCommonGenNumbersID = "CommonGenNumbersID";
        public const string aEntityName = "EntityName";
        public const string aNumberName = "NumberName";
        public const string aLastNumber = "LastNumber";

        public const string _Entity = "VCLib.COMMON_GEN_NUMBERS";
        #endregion

        public COMMON_GEN_NUMBERS() : base(_Entity) { }
        protected COMMON_GEN_NUMBERS(string DataName) : base(DataName) { }
        protected COMMON_GEN_NUMBERS(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected COMMON_GEN_NUMBERS(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) { return new COMMON_GEN_NUMBERS(od, apartment, pkValue); }
        protected override BaseObject KernelGetObject() { return new COMMON_GEN_NUMBERS(DataName); }

        #region Attributes
        public GuidField CommonGenNumbersID
        {
            get { return (GuidField)Fields[aCommonGenNumbersID]; }
        }
        public StringField EntityName
        {
            get { return (StringField)Fields[aEntityName]; }
        }
        public StringField NumberName
        {
            get { return (StringField)Fields[aNumberName]; }
        }
        public IntField LastNumber
        {
            get { return (IntField)Fields[aLastNumber]; }
        }
        #endregion

        public static COMMON_GEN_NUMBERS GetInstance(bool isNew = true, Apartment apartment = null)
        {
            if (apartment == null) { return (COMMON_GEN_NUMBERS)BaseObject.GetInstance(_Entity, isNew); }
            return (COMMON_GEN_NUMBERS)apartment.GetInstance(_Entity, isNew);
        }

        public static COMMON_GEN_NUMBERS GetInstance(object primaryKey, Apartment apartment = null)
        {
            if (apartment == null) { return (COMMON_GEN_NUMBERS)BaseObject.GetInstance(_Entity, primaryKey); }
            return (COMMON_GEN_NUMBERS)apartment.GetInstance(_Entity, primaryKey);
        }

        #region Steps
        public static readonly StepString siaCommonGenNumbersID = new StepString(aCommonGenNumbersID);
        public static readonly StepString siaEntityName = new StepString(aEntityName);
        public static readonly StepString siaNumberName = new StepString(aNumberName);
        public static readonly StepString siaLastNumber = new StepString(aLastNumber);
        #endregion

        /// <summary>
        /// The next number of the counter (entityName, numberName): 1 the first time, then one more on each call. The row of a
        /// counter is keyed by a uuid made from the two names, so making a new counter and counting on are one atomic
        /// statement; it runs in the caller's transaction when one is open.
        /// </summary>
        public static int GenerateNumber(string entityName, string numberName)
        {
            entityName = entityName ?? string.Empty;
            numberName = numberName ?? string.Empty;
            string table = _Entity.ToLowerInvariant();
            string key = aCommonGenNumbersID.ToLowerInvariant();
            string last = aLastNumber.ToLowerInvariant();
            var parameters = new Dictionary<string, object>
            {
                { "key", CounterKey(entityName, numberName) },
                { "objecttype", _Entity },
                { "entity", entityName },
                { "number", numberName },
            };
            object number = Db.Scalar(
                "INSERT INTO " + table + " AS g (" + key + ", objecttype, " + aEntityName.ToLowerInvariant() + ", " + aNumberName.ToLowerInvariant() + ", " + last + ") " +
                "VALUES (@key, @objecttype, @entity, @number, 1) " +
                "ON CONFLICT (" + key + ") DO UPDATE SET " + last + " = COALESCE(g." + last + ", 0) + 1 " +
                "RETURNING g." + last, parameters);
            return Convert.ToInt32(number);
        }

        /// <summary>
        /// The key of a counter's row: the MD5 of its two names as a Guid.
        /// </summary>
        private static Guid CounterKey(string entityName, string numberName)
        {
            using (MD5 md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(entityName + "\u001f" + numberName)));
        }
    }
}
