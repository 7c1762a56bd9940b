using System.Data.Objects;
using System.Data.EntityClient;
using System.Data.Objects.DataClasses;

namespace ZalriNex.snapModel
{
    public partial class snapEntities
    {
    }
}
