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
	/// <summary>
	/// Financially responsible person with a validity period from DateBegin to DateEnd. It is
	/// serializable through the base constructor.
	/// </summary>
	[System.Serializable]
	public class POST : STORDataObject
	{
		public const string aPostID = @"PostID";
		public const string aDateBegin = @"DateBegin";
		public const string aDateEnd = @"DateEnd";
		public const string aFirstName = @"FirstName";
		public const string aLastName = @"LastName";
		public const string aFatherName = @"FatherName";
		public const string aSnils = @"Snils";
		/// <summary>
		/// FIo has a name constant and siaFIo but no typed property, so reach it through
		/// Fields[aFIo].
		/// </summary>
		public const string aFIo = @"FIo";
		public const string aInn = @"Inn";

		public const string ObjectDescription = @"Материально ответственное лицо";
		public const string _Entity = "STOR.POST";
		public const string sigClassName = _Entity;
		public POST() : base(_Entity) { }
		protected POST(string DataName) : base(DataName) { }
		protected POST(IObjectDescription od, GEst.Common.Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
		protected POST(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

		/// <summary>
		/// Factory hooks must return POST, because GetInstance casts the result to this type.
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, GEst.Common.Apartment apartment, object pkValue) { return new POST(od, apartment, pkValue); }
		protected override BaseObject KernelGetObject() { return new POST(this.DataName); }
		/// <summary>
		/// Первичный ключ - POST_ID GUID
		/// </summary>
		public GuidField PostID 
		{
			// The direct cast throws InvalidCastException if the description gives the field
			// another type. The same holds for the getters below.
			get { return (GuidField)this.Fields[aPostID]; }
		}
		///<summary>
		///Дата с
		///</summary>
		public DateTimeField DateBegin 
		{
			get { return (DateTimeField)this.Fields[aDateBegin]; }
		}
		///<summary>
		///Дата по
		///</summary>
		public DateTimeField DateEnd 
		{
			get { return (DateTimeField)this.Fields[aDateEnd]; }
		}
		///<summary>
		///Имя
		///</summary>
		public StringField FirstName 
		{
			get { return (StringField)this.Fields[aFirstName]; }
		}
		///<summary>
		///Фамилия
		///</summary>
		public StringField LastName 
		{
			get { return (StringField)this.Fields[aLastName]; }
		}
		///<summary>
		///Отчество
		///</summary>
		public StringField FatherName 
		{
			get { return (StringField)this.Fields[aFatherName]; }
		}
		///<summary>
		///СНИЛС
		///</summary>
		public StringField Snils 
		{
			get { return (StringField)this.Fields[aSnils]; }
		}
		///<summary>
		///ИНН
		///</summary>
		public StringField Inn 
		{
			get { return (StringField)this.Fields[aInn]; }
		}
		/// <summary>
		/// Создает экземпляр объекта <see cref="POST">POST</see>
		/// используется для создания нового объекта или для загрузки одного объекта по заранее определённому первичному ключу
		/// </summary>
		/// <param name="isNew">Признак нового экземпляра</param>
		/// <param name="apartment">В случае спользования апартамента объект будет создан в нем</param>
		public static POST GetInstance(bool isNew = true, GEst.Common.Apartment apartment = null)
		{
			// GetInstance() with no arguments binds to this overload and makes a new object,
			// because the key overload needs primaryKey. A bool passed as a key also lands here.
			if (apartment == null) { return (POST)BaseObject.GetInstance(POST._Entity, isNew); }
			return (POST)apartment.GetInstance(POST._Entity, isNew);
		}
		/// <summary>
		/// Создает экземпляр объекта <see cref="POST">POST</see>
		/// </summary>
		/// <param name="primaryKey">Первичный ключ объекта</param>
		/// <param name="apartment">В случае спользования апартамента объект будет создан в нем</param>
		public static POST GetInstance(object primaryKey, GEst.Common.Apartment apartment = null)
		{
			// Without an apartment the object comes from BaseObject. With one, it is created in
			// that apartment.
			if (apartment == null) { return (POST)BaseObject.GetInstance(POST._Entity, primaryKey); }
			return (POST)apartment.GetInstance(POST._Entity, primaryKey);
		}

		/// <summary>
		/// Field paths are built from the name constants, so renaming a field needs only the
		/// constant changed.
		/// </summary>
		public static readonly StepString siaPostID = new StepString(POST.aPostID);
		public static readonly StepString siaDateBegin = new StepString(POST.aDateBegin);
		public static readonly StepString siaDateEnd = new StepString(POST.aDateEnd);
		public static readonly StepString siaFirstName = new StepString(POST.aFirstName);
		public static readonly StepString siaLastName = new StepString(POST.aLastName);
		public static readonly StepString siaFatherName = new StepString(POST.aFatherName);
		public static readonly StepString siaSnils = new StepString(POST.aSnils);
		public static readonly StepString siaFIo = new StepString(POST.aFIo);
		public static readonly StepString siaInn = new StepString(POST.aInn);

	}
}
