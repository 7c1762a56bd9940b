using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects.DataClasses;

namespace ZalriNex.snapModel
{
    public partial class snapEntities
    {
    }
}
