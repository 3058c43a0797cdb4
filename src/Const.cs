/*
 * Groups enumerations used elsewhere: save outcomes, selectable functions ending with noFunction,
 * IP assignment modes and product families, each with explicit values counting up from zero.
 */
namespace IEXplorer
{
    public class Const
    {
        public Const()
        {
        }

        public enum BasicSaveResult
        {
            noSave = 0,
            saveFail = 1,
        }

        public enum FunctionName
        {
            deviceConfiguration = 0,
            parameterImport = 1,
            parameterExport = 2,
            deviceReboot = 3,
            updateFirmware = 4,
            ipSetting = 5,
            noFunction = 6,
        }

        public enum IPType
        {
            Static = 0,
            DHCP = 1,
            BOOTP = 2,
        }

        public enum ProdType
        {
            IES = 0,
            DVP = 1,
        }
    }
}
