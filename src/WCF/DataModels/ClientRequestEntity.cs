// A client's request: named properties (a missing one reads as null) and data tables.
using System.Collections;
using System.Data;

namespace Brisalin.LANLEVO.PRD.WCF.DataModels
{
    public class ClientRequestEntity
    {
        public Hashtable Properties { get; set; } = new Hashtable();

        public DataSet Data { get; set; }
    }
}
