// Stand-in for the Welririx platform (not the real product): CDR helper functions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;

namespace Welririx.CDR
{
    public static class CDRUtils
    {
        private const string m_App = "CDR.BusinessLicense";

        /// <summary>
        /// True when the result code is in one of the filter groups of this group type linked to the
        /// inspection type, or when the type has no such group or one of them shows all codes.
        /// </summary>
        public static bool ValidateFilterCode(CDRProductFamily family, CDRFilterCodeGroupType groupType,
            int inspectionTypeKey, string code, IAccessUser user)
        {
            DBOperativeCollection where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID(m_App, "FilterGroupInspectionType.InspectionType", ComparisonOperator.Equals, inspectionTypeKey));
            where.Add(new IDOperativeByCommonID(m_App, "FilterGroupInspectionType.FilterGroup.GroupType", ComparisonOperator.Equals, (int)groupType));
            DataTablePager groups;
            Result res = DataQuery.Select(m_App, Columns("FILTERGROUPKEY", "FilterGroupInspectionType.FilterGroup.FilterGroupKey",
                "SHOWALLCODE", "FilterGroupInspectionType.FilterGroup.ShowAllCode"), where, out groups);
            if (!res.IsSuccess)
            {
                return false;
            }

            ArrayList keys = new ArrayList();
            foreach (DataRow row in groups.Rows)
            {
                if (Convert.ToBoolean(row["SHOWALLCODE"]))
                {
                    return true;
                }
                keys.Add(Convert.ToInt32(row["FILTERGROUPKEY"]));
            }
            return keys.Count == 0 || IsCodeInGroups(keys, code);
        }

        private static bool IsCodeInGroups(ArrayList groupKeys, string code)
        {
            DBOperativeCollection where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID(m_App, "InspectionResultGroupLink.FilterGroup", ComparisonOperator.InArray, groupKeys));
            where.Add(new IDOperativeByCommonID(m_App, "InspectionResultGroupLink.InspectionResult.Code", ComparisonOperator.Equals, code.Trim()));
            DataTablePager links;
            Result res = DataQuery.Select(m_App, Columns("CODE", "InspectionResultGroupLink.InspectionResult.Code"), where, out links);
            return res.IsSuccess && links.Rows.Count > 0;
        }

        private static IList<KeyValuePair<string, string>> Columns(params string[] aliasAndPath)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            for (int i = 0; i + 1 < aliasAndPath.Length; i += 2)
            {
                list.Add(new KeyValuePair<string, string>(aliasAndPath[i], aliasAndPath[i + 1]));
            }
            return list;
        }
    }
}
