/*
 * Defines a storage entity that links a POST to a KKM_SETTINGS record. Both links are relation
 * fields held in the base class's Fields collection, and a Guid primary key field identifies the
 * entity. Instances are created or loaded through GetInstance, either globally or within a given
 * Apartment, with KernelGetObject supplying the concrete type.
 */
using System;

using GEst.Common;
using GEst.Common.Fields;
using GEst.Description;

using GEst.Expression;

using VCLib.Common;

using VCLib;
using VCLib.PrintForms;

using System.Runtime.Serialization;

namespace STOR.Entities {
	/// <summary>
	/// Связь ККМ и материально ответственного лица
	/// </summary>
	[Serializable]
	public class KKM_POST_LINK: STORDataObject {

		public const string aKkmPostLinkID	= "KkmPostLinkID";
		/// <summary>
		/// Объект первичного ключа
		/// </summary>
		public GuidField KkmPostLinkID => (GuidField)Fields[aKkmPostLinkID];
		public static readonly StepString siaKkmPostLinkID 	= new StepString(aKkmPostLinkID); 


		/// <summary>
		/// The setter stores the related object in the field's Value. The getter casts it back,
		/// returning null if the Value is null.
		/// </summary>
		public const string pPost	= "Post";
		/// <summary>
		/// Взаимосвязь с POST
		/// </summary>
		public POST Post
		{
			get { return (POST)Fields[pPost].Value; }
			set { Fields[pPost].Value = value; }
		}
		public static readonly StepString sipPost 	= new StepString(pPost); 

		public const string pKkmSettings	= "KkmSettings";
		/// <summary>
		/// Взаимосвязь с KKM_SETTINGS
		/// </summary>
		public KKM_SETTINGS KkmSettings
		{
			get { return (KKM_SETTINGS)Fields[pKkmSettings].Value; }
			set { Fields[pKkmSettings].Value = value; }
		}
		public static readonly StepString sipKkmSettings 	= new StepString(pKkmSettings); 

		public	const string ObjectDescription	= "Связь ККМ и материально ответственного лица";
		public	const string _Entity		= "STOR.KKM_POST_LINK";
		/// <summary>
		/// The public constructor passes the same entity name as _Entity, so objects built directly
		/// and those from GetInstance share one description key.
		/// </summary>
		public KKM_POST_LINK():base("STOR.KKM_POST_LINK"){}
		protected KKM_POST_LINK(string DataName):base(DataName){}

		protected KKM_POST_LINK(IObjectDescription od, Apartment apartment, object pkValue):
			base(od, apartment, pkValue){}

		protected KKM_POST_LINK(SerializationInfo info, StreamingContext context):
			base(info, context){}

		/// <summary>
		/// These overrides return KKM_POST_LINK, so the casts in GetInstance succeed for objects
		/// produced by this factory.
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) {return new KKM_POST_LINK(od, apartment, pkValue);}
		protected override BaseObject KernelGetObject(){return new KKM_POST_LINK(DataName);}

		/// <summary>
		/// GetInstance() with no arguments binds here and requests a new object; a null apartment
		/// falls back to the static BaseObject lookup.
		/// </summary>
		public static KKM_POST_LINK GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
				return (KKM_POST_LINK)BaseObject.GetInstance(_Entity, isNew);
			else
				return (KKM_POST_LINK)apartment.GetInstance(_Entity, isNew);
		}

		/// <summary>
		/// Any non-bool key argument resolves to this overload. An object of another type returned
		/// for that key throws InvalidCastException at the cast.
		/// </summary>
		public static KKM_POST_LINK GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
				return (KKM_POST_LINK)BaseObject.GetInstance(_Entity, primaryKey);
			else
				return (KKM_POST_LINK)apartment.GetInstance(_Entity, primaryKey);
		}

	} //class KKM_POST_LINK
}
