// Stand-in for the Welririx platform (not the real product): the address interface and component.
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Property
{
    public interface IAddress : IComponent
    {
        int AddressKey { get; }
        Result AddTablesToSchema(SchemaLoader loader, string application, string commonId, ref CDBSchema schema);
        Result GetSearchParams(string application, string commonId, DBOperativeCollection selectColumns,
            object fromOps, object whereOps, bool substitute, bool compact);
    }

    public class Address : BusinessComponent, IAddress
    {
        public override string Application
        {
            get { return "Property"; }
        }

        public int AddressKey
        {
            get { return GetValue<int>("AddressKey"); }
        }

        public string FullAddress
        {
            get { return GetValue<string>("FullAddress"); }
        }

        /// <summary>
        /// Adds the address table reached by commonId (e.g. "Inspection.LicenseApplication.Address") to the schema.
        /// </summary>
        public Result AddTablesToSchema(SchemaLoader loader, string application, string commonId, ref CDBSchema schema)
        {
            return loader.AddToSchemaByCommonID(application, commonId, ref schema);
        }

        /// <summary>
        /// Adds the address key column (ADDRKEY, shown as the compact address text) to the select list.
        /// </summary>
        public Result GetSearchParams(string application, string commonId, DBOperativeCollection selectColumns,
            object fromOps, object whereOps, bool substitute, bool compact)
        {
            selectColumns.Add(new IDOperativeByCommonID(application, commonId + ".AddressKey"));
            return Result.Success;
        }
    }
}
