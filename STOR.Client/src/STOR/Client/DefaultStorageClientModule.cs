using System;
using System.Collections.Generic;
using GEst.Common;
using GEst.Expression;
using STOR.Entities;
using VCLib.Common;
using VCLib.Entities;

namespace STOR.Client
{
    /// <summary>
    /// The warehouse client module the schema starter registers under <see cref="StorageClientModule.Key"/>.
    /// It supplies the storage, user and post filters: storages are those linked to the user through
    /// STOR.USER_STORAGE_LINK, and issue places, contracts and posts follow the current storage.
    /// </summary>
    public class DefaultStorageClientModule : StorageClientModule
    {
        /// <summary>
        /// Prefers the issue place of the current storage. StartStorage tells what the filtered list holds:
        /// storages (the condition goes through STORAGE.IssuePlace) or, when false, issue places themselves.
        /// Without a current storage or its issue place c is left as it is.
        /// </summary>
        public override void GetFilterOnIsP(Criteria c, bool StartStorage)
        {
            STORAGE storage = LocalConfiguration.Storage;
            if (storage == null || storage.IssuePlace == null)
                return;

            if (StartStorage)
                c.Add(new Criterion(new Path(STORAGE.sipIssuePlace), new BaseObjectOperand(storage.IssuePlace, null)));
            else
                c.Add(new Criterion(new Path(ISSUE_PLACE.siaIssuePlaceID), new BaseObjectOperand(storage.IssuePlace, null)));
        }

        /// <summary>
        /// The condition on a contract's storage links (CONTRACT_STORAGE_LINK): the link is to the current
        /// storage. Null (any link) when no storage is set.
        /// </summary>
        public override Criteria GetFilterOnStorageForContract()
        {
            STORAGE storage = LocalConfiguration.Storage;
            if (storage == null)
                return null;

            Criteria c = new Criteria();
            c.Add(new Criterion(new Path(CONTRACT_STORAGE_LINK.sipStorage), new BaseObjectOperand(storage, null)));
            return c;
        }

        /// <summary>
        /// Users carry no organisation in this schema, so the user picker's filter is left as it is.
        /// </summary>
        public override void GetFilterOnUserOrg(Criteria c)
        {
        }

        /// <summary>
        /// A user may edit a storage he is linked to through STOR.USER_STORAGE_LINK.
        /// </summary>
        public override bool CanEditStorage(STORAGE s, BASE_USERS u)
        {
            if (s == null || u == null)
                return false;

            foreach (BaseObject bo in s.UserStorageLinks)
            {
                USER_STORAGE_LINK link = (USER_STORAGE_LINK)bo;
                if (link.Users != null && link.Users.UserID.Value == u.UserID.Value)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The storages linked to the user through STOR.USER_STORAGE_LINK. Null (no hidden filter) without a user.
        /// </summary>
        public override Criteria GetStorageFilter(BASE_USERS u)
        {
            if (u == null)
                return null;

            Criteria c = new Criteria();
            var exCriterion = new CriterionChildExists { Path = new Path(STORAGE.sicUserStorageLinks), EntityName = USER_STORAGE_LINK._Entity };
            exCriterion.Condition = new Criterion(new Path(USER_STORAGE_LINK.sipUsers), new BaseObjectOperand(u, null));
            c.Add(exCriterion);
            return c;
        }

        /// <summary>
        /// Fills what CreateDocumentForRVProcess reads for a recipe: the user, the type RECIPE and the recipe
        /// parameters (date and number from the invoice; no serial, not a medical device).
        /// </summary>
        public override void FillParametrsForRVMessageProcess(STORAGE_INVOICE_FOR_MEDICAL_USE inv, Process p)
        {
            BASE_USERS user = LocalConfiguration.CurrentUser;
            if (user != null)
                p.SetParameterValue(@"User", user.UserID.Value.ToString());
            p.SetParameterValue(@"Type", @"RECIPE");

            Dictionary<String, object> parameters = new Dictionary<String, object>();
            parameters.Add(@"RecipeDate", inv.Date.Value);
            parameters.Add(@"RecipeSerial", String.Empty);
            parameters.Add(@"RecipeNumber", inv.Number.Value ?? String.Empty);
            parameters.Add(@"MedicalDevice", false);
            p.SetParameterValue(@"Params", parameters);
        }

        /// <summary>
        /// The condition inside an exists over STOR.POST: the post is the listed one (OwnerQueryLevel 1) and
        /// is valid today.
        /// </summary>
        public override Criteria GetPostFilter(STORAGE stor)
        {
            Criteria c = new Criteria();
            c.Add(new Criterion(new Path(POST.siaPostID), new Path(POST.siaPostID) { OwnerQueryLevel = 1 }));
            c.Add(GetMolFilter());
            return c;
        }

        /// <summary>
        /// Posts valid today: DateBegin on or before today, DateEnd empty or today or later.
        /// </summary>
        public override Criteria GetMolFilter()
        {
            DateTime today = LocalConfiguration.GetDateTime().Date;
            Criteria c = new Criteria();
            c.Add(new Criterion(new Path(POST.siaDateBegin), new ConstOperand(today), CriterionOperator.LessOrEqual));
            Criteria c1 = new Criteria(ConditionType.Or);
            c1.Add(new Criterion(new Path(POST.siaDateEnd), new ConstOperand(today), CriterionOperator.GreaterOrEqual));
            c1.Add(new Criterion(new Path(POST.siaDateEnd), new ConstOperand(null)));
            c.Add(c1);
            return c;
        }
    }
}
