// Stand-in for the Welririx platform (not the real product): the per-product-family template setup.
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR
{
    public interface ITemplateSetup : IComponent
    {
        CDRProductFamily CDRProductFamily { get; set; }
        bool ShowAsset { get; }
    }

    /// <summary>
    /// One row per product family (key = the family); ShowAsset says whether asset fields are shown.
    /// </summary>
    public class TemplateSetup : BusinessComponent, ITemplateSetup
    {
        public override string Application
        {
            get { return "CDR"; }
        }

        /// <summary>
        /// The family is the row's key.
        /// </summary>
        public CDRProductFamily CDRProductFamily
        {
            get { return (CDRProductFamily)Converter.CastToInt(PrimaryKey); }
            set { PrimaryKey = value; }
        }

        public bool ShowAsset
        {
            get { return GetValue<bool>("ShowAsset"); }
        }
    }
}
