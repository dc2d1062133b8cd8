// Stand-in for the Welririx platform (not the real product): an application group of a product family.
using Welririx.Core.Business;

namespace Welririx.CDR
{
    /// <summary>
    /// A named group of licence applications (route, district) that searches can filter by.
    /// </summary>
    public class ApplicationGroup : BusinessComponent
    {
        public override string Application
        {
            get { return "CDR"; }
        }

        public int ApplicationGroupKey
        {
            get { return GetValue<int>("ApplicationGroupKey"); }
        }

        public string ApplicationGroupName
        {
            get { return GetValue<string>("ApplicationGroupName"); }
        }
    }
}
