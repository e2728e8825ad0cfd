// Result of a service call: status, message and result text.
using Brisalin.LANLEVO.PRD.Basics.BaseResources.Constant;

namespace Brisalin.LANLEVO.PRD.WCF.DataModels
{
    public class ServiceResultEntity
    {
        public ServiceResultStatus Status { get; set; }

        public string Message { get; set; }

        public string Result { get; set; }
    }
}
