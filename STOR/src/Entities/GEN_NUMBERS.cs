/*
 * Defines the GEN_NUMBERS entity, whose row holds an entity id, a numbering name and the next
 * number to use, and computes document numbers for several storage document types. Typed
 * properties read values from the base Fields collection by the name constants. The GetInstance
 * overloads create or load an instance, either inside a given apartment or through BaseObject.
 * GetNumberName turns a document into an entity name and a slash-separated key, then passes both
 * to COMMON_GEN_NUMBERS.GenerateNumber and returns its result.
 */
using System;
using VCLib.Expressions;
using GEst.Common;
using GEst.Description;
using GEst.Expression;
using GEst.Common.Filter;
using GEst.ObjectProvider;
using GEst.Common.Fields;
using STOR.Entities;
using GEst.Data;
using VCLib.Entities;

namespace STOR.Entities
{
	[System.Serializable]
	public class GEN_NUMBERS : STORDataObject
	{
		/// <summary>
		/// These names key the Fields lookups in the properties below and seed the StepString
		/// fields, so each must match a stored field name.
		/// </summary>
		public const string aGenNumbersID = @"GenNumbersID";
		public const string aEntityID = @"EntityID";
		public const string aNumberName = @"NumberName";
		public const string aNextNumber = @"NextNumber";

		public const string ObjectDescription = @"Генерация номеров";
		public const string _Entity = "STOR.GEN_NUMBERS";
		/// <summary>
		/// The public constructor binds the object to the _Entity name, which the GetInstance
		/// overloads also pass.
		/// </summary>
		public GEN_NUMBERS() : base(_Entity) { }
		protected GEN_NUMBERS(string DataName) : base(DataName) { }
		protected GEN_NUMBERS(IObjectDescription od, GEst.Common.Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
		protected GEN_NUMBERS(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

		/// <summary>
		/// Both overrides build GEN_NUMBERS objects, and the casts in GetInstance expect exactly
		/// that type.
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, GEst.Common.Apartment apartment, object pkValue) { return new GEN_NUMBERS(od, apartment, pkValue); }
		protected override BaseObject KernelGetObject() { return new GEN_NUMBERS(this.DataName); }
		/// <summary>
		/// Первичный ключ - GenNumbersID GUID
		/// </summary>
		public GuidField GenNumbersID 
		{
			// The cast throws InvalidCastException if the stored field is not a GuidField.
			get { return (GuidField)this.Fields[aGenNumbersID]; }
		}
		///<summary>
		///Идентификатор сущности
		///</summary>
		public IntField EntityID 
		{
			get { return (IntField)this.Fields[aEntityID]; }
		}
		///<summary>
		///Наименование номерообразователя
		///</summary>
		public StringField NumberName 
		{
			get { return (StringField)this.Fields[aNumberName]; }
		}
		///<summary>
		///Следующий номер, которы будет использован
		///</summary>
		public IntField NextNumber 
		{
			get { return (IntField)this.Fields[aNextNumber]; }
		}
		/// <summary>
		/// Создает экземпляр объекта <see cref="GEN_NUMBERS">GEN_NUMBERS</see>
		/// используется для создания нового объекта или для загрузки одного объекта по заранее определённому первичному ключу
		/// </summary>
		/// <param name="isNew">Признак нового экземпляра</param>
		/// <param name="apartment">В случае спользования апартамента объект будет создан в нем</param>
		public static GEN_NUMBERS GetInstance(bool isNew = true, GEst.Common.Apartment apartment = null)
		{
			// With no apartment the object comes from BaseObject; otherwise the apartment builds
			// it.
			if (apartment == null) { return (GEN_NUMBERS)BaseObject.GetInstance(GEN_NUMBERS._Entity, isNew); }
			return (GEN_NUMBERS)apartment.GetInstance(GEN_NUMBERS._Entity, isNew);
		}
		/// <summary>
		/// Создает экземпляр объекта <see cref="GEN_NUMBERS">GEN_NUMBERS</see>
		/// </summary>
		/// <param name="primaryKey">Первичный ключ объекта</param>
		/// <param name="apartment">В случае спользования апартамента объект будет создан в нем</param>
		public static GEN_NUMBERS GetInstance(object primaryKey, GEst.Common.Apartment apartment = null)
		{
			if (apartment == null) { return (GEN_NUMBERS)BaseObject.GetInstance(GEN_NUMBERS._Entity, primaryKey); }
			return (GEN_NUMBERS)apartment.GetInstance(GEN_NUMBERS._Entity, primaryKey);
		}

		/// <summary>
		/// Each StepString wraps one field name, for building expressions over these fields.
		/// </summary>
		public static readonly StepString siaGenNumbersID = new StepString(GEN_NUMBERS.aGenNumbersID);
		public static readonly StepString siaEntityID = new StepString(GEN_NUMBERS.aEntityID);
		public static readonly StepString siaNumberName = new StepString(GEN_NUMBERS.aNumberName);
		public static readonly StepString siaNextNumber = new StepString(GEN_NUMBERS.aNextNumber);

		#region Генерация номера и сохранение объекта
		/// <summary>
		/// Генерация номера
		/// </summary>
		/// <param name="bo"></param>
		/// <returns></returns>
		public static int GetNumberName(BaseObject bo)
		{
			// Both strings start empty, and a root type not matched below passes them to
			// GenerateNumber still empty.
			string entityName, nameTo;
			entityName = string.Empty;
			nameTo = string.Empty;
			// The switch uses the root description name, so an object is numbered by the root type
			// of its description.
			switch (bo.Description.RootDescription.Name)
			{
				case STORAGE_APPLICATION._Entity:
					STORAGE_APPLICATION storageApl = (STORAGE_APPLICATION)bo;
					entityName = STORAGE_APPLICATION._Entity;
					// Storage, its IssuePlace and Date are all dereferenced, so each must be set;
					// storage number 5, issue place 12 and year Y give the key "5/12/Y".
					nameTo = string.Format("{0}/{1}/{2}", storageApl.Storage.Number.Value, storageApl.Storage.IssuePlace.IssuePlaceID.Value, storageApl.Date.Value.Year);
					break;
				case INVENTORY_DOCUMENT._Entity:
					INVENTORY_DOCUMENT inventoryDoc = (INVENTORY_DOCUMENT)bo;
					entityName = INVENTORY_DOCUMENT._Entity;
					nameTo = string.Format("{0}/{1}/{2}", inventoryDoc.Storage.Number.Value, inventoryDoc.Storage.IssuePlace.IssuePlaceID.Value, inventoryDoc.Date.Value.Year);
					break;
				case STORAGE_INVOICE._Entity:
					STORAGE_INVOICE storageInvoice = (STORAGE_INVOICE)bo;
					entityName = STORAGE_INVOICE._Entity;
					nameTo = string.Format("{0}/{1}/{2}", storageInvoice.Storage.Number.Value, storageInvoice.Storage.IssuePlace.IssuePlaceID.Value, storageInvoice.Date.Value.Year);
					break;
				case SUPPLIER_APPLICATION._Entity:
					SUPPLIER_APPLICATION supplApp = (SUPPLIER_APPLICATION)bo;
					entityName = SUPPLIER_APPLICATION._Entity;
					// Supplier applications leave out the issue place, so storage number 5 and
					// year Y give "5/Y".
					nameTo = string.Format("{0}/{1}", supplApp.Storage.Number.Value, supplApp.Date.Value.Year);
					break;
			}
			// The numbering is kept apart per entity name, and within it per key.
			return VCLib.Entities.COMMON_GEN_NUMBERS.GenerateNumber(entityName, nameTo);
		}
		#endregion
	}
}
