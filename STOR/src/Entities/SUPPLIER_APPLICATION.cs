/*
 * Models an application sent to a goods supplier. It has a header with id, date, number and
 * comment, links to a STORAGE, a GOODS_SUPPLIER and a POST, and a child list of item rows. Field
 * objects and links are reached through the name constants in Fields, and the step strings repeat
 * those names for expressions. On Initialize the application takes its post, date and storage from
 * LocalConfiguration, so it starts out already filled from the local configuration.
 */
using System;
using System.Runtime.Serialization;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Common.Collections;
using GEst.Expression;
using GEst.Description;

namespace STOR.Entities
{
	[Serializable()]
	public class SUPPLIER_APPLICATION : STORDataObject
	{
        #region Constants
		
		public const string aSupplierApplicationID = @"SupplierApplicationID";
		public const string aDate = @"Date";
		public const string aNumber = @"Number";
		public const string aComment = @"Comment";
		public const string aSum = @"Sum";
		public const string aAmount = @"Amount";
		public const string pStorage = @"Storage";
		public const string pSupplier = @"Supplier";
		public const string pPost = @"Post";
		/// <summary>
		/// The ChildList is looked up by this exact string, so the constant must match the field
		/// name as it stands.
		/// </summary>
		public const string cSupplierApplicationItemss = @"SupplierApplicationItemss";
		
        #endregion
		
		public const string ObjectDescription = @"Заявка поставщику";
		public const string _Entity = @"STOR.SUPPLIER_APPLICATION";
		public const string sigClassName = _Entity;
		
		public SUPPLIER_APPLICATION() : base("STOR.SUPPLIER_APPLICATION")
		{
		}
		protected SUPPLIER_APPLICATION(string DataName) : base(DataName)
		{
		}
		protected SUPPLIER_APPLICATION(GEst.Description.IObjectDescription od, 
			GEst.Common.Apartment apartment, object pkValue) : base(od, apartment, pkValue)
		{
		}
		protected SUPPLIER_APPLICATION(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
        protected override BaseObject KernelGetObject(GEst.Description.IObjectDescription od, 
			Apartment apartment, object pkValue)
		{
		    return new SUPPLIER_APPLICATION(od, apartment, pkValue);
		}
		protected override BaseObject KernelGetObject()
		{
			return new SUPPLIER_APPLICATION(DataName);
		}

		#region Properties

		public GuidField SupplierApplicationID
		{
			get { return (GuidField) Fields[aSupplierApplicationID]; }
		}
		/// <summary>
		/// Holds a DateTime; Initialize stores only the date part in it.
		/// </summary>
		public DateTimeField Date
		{
			get { return (DateTimeField) Fields[aDate]; }
		}
		public StringField Number
		{
			get { return (StringField) Fields[aNumber]; }
		}
		public StringField Comment
		{
			get { return (StringField) Fields[aComment]; }
		}
		public STORAGE Storage
		{	
			get { return (STORAGE) Fields[pStorage].Value; }
			set { Fields[pStorage].Value = value; }
		}
		public GOODS_SUPPLIER Supplier
		{	
			get { return (GOODS_SUPPLIER) Fields[pSupplier].Value; }
			set { Fields[pSupplier].Value = value; }
		}
		public POST Post
		{	
			get { return (POST) Fields[pPost].Value; }
			set { Fields[pPost].Value = value; }
		}
		/// <summary>
		/// Read-only ChildList; rows are added or removed on the returned list rather than by
		/// assigning a new list.
		/// </summary>
		public ChildList SupplierApplicationItemss
		{	
			get { return (ChildList) Fields[cSupplierApplicationItemss]; }
		}
		#endregion
		#region Step Objects

		public static readonly StepString siaSupplierApplicationID = new StepString("SupplierApplicationID");
		public static readonly StepString siaDate = new StepString("Date");
		public static readonly StepString siaNumber = new StepString("Number");
        public static readonly StepString siaComment = new StepString("Comment");
        public static readonly StepString siaSum = new StepString("Sum");
        public static readonly StepString siaAmount = new StepString("Amount");
        public static readonly StepString sipStorage = new StepString("Storage");
		public static readonly StepString sipSupplier = new StepString("Supplier");
		public static readonly StepString sipPost = new StepString("Post");
		public static readonly StepString sicSupplierApplicationItemss = new StepString("SupplierApplicationItemss");
        #endregion

		#region Overridden Routines

        public static SUPPLIER_APPLICATION GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
				return (SUPPLIER_APPLICATION)BaseObject.GetInstance(_Entity, isNew);

			return (SUPPLIER_APPLICATION)apartment.GetInstance(_Entity, isNew);
		}

		/// <summary>
		/// Loads an existing application by primary key, through the given apartment if one is
		/// passed and through BaseObject otherwise, then casts the result.
		/// </summary>
		public static SUPPLIER_APPLICATION GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
				return (SUPPLIER_APPLICATION)BaseObject.GetInstance(_Entity, primaryKey);

			return (SUPPLIER_APPLICATION)apartment.GetInstance(_Entity, primaryKey);
		}

		/// <summary>
		/// base.Initialize runs first, so these defaults override anything the base set. Date keeps
		/// only the day: a clock reading of 14:35 is stored as 00:00 of the same day. Post and
		/// Storage are copied from LocalConfiguration as they are, so a null there leaves the link
		/// empty.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			Post = LocalConfiguration.CurrentPost;
			Date.Value = LocalConfiguration.GetDateTime().Date;
			Storage = LocalConfiguration.Storage;
		}
	
		#endregion
    }
}
