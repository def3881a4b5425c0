using GEst.Expression;
using STOR.Entities;
using VCLib.Common;
using VCLib.Entities;

namespace STOR.Server
{
	/// <summary>
	/// The storage process holder SchemaServerStarter registers under <see cref="StorageProcessHolder.Key"/>. Posting
	/// takes no steps beyond the base's; documents of medical use are matched to the invoices for medical use of the
	/// user's storages.
	/// </summary>
	public class DefaultStorageProcessHolder : StorageProcessHolder
	{
		protected override void FirstChanges(STORAGE_INVOICE invoice, Process process, bool cancel, INVOICE_ITEM ii)
		{
		}

		protected override void LastChanges(STORAGE_INVOICE invoice, Process process, bool cancel, Process resultProcess)
		{
		}

		/// <summary>
		/// Invoices for medical use of a storage linked to the user.
		/// </summary>
		public override Criteria GetDopMarkFilterForDoc(BASE_USERS u, object obj)
		{
			Criteria criteria = new Criteria();
			criteria.Add(new Criterion(new Path(GEst.Common.BaseObject.SSObjectTypeID), new ConstOperand(STORAGE_INVOICE_FOR_MEDICAL_USE._Entity)));
			CriterionChildExists userLink = new CriterionChildExists { Path = new Path(STORAGE_INVOICE.sipStorage, STORAGE.sicUserStorageLinks), EntityName = USER_STORAGE_LINK._Entity };
			userLink.Condition = new Criterion(new Path(USER_STORAGE_LINK.sipUsers), new BaseObjectOperand(u, null));
			criteria.Add(userLink);
			return criteria;
		}
	}
}
