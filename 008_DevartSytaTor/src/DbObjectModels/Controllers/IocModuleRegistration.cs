/*
 * Registers SnapshotMapper with the container builder as the IObjectMapper implementation under
 * the key "SnapshotMapper".
 */
using Devart.SytaTor.Repository;
using Devart.SytaTor.Snapshot;
using Devart.Shell;

namespace Devart.SytaTor.DbObjectModels.Controllers
{
    [IocRegistration]
    public class IocModuleRegistration : IIocModuleRegistration
    {
        public void Register(IIocContainerBuilder builder)
        {
            builder.Register<SnapshotMapper, IObjectMapper>("SnapshotMapper");
        }
    }
}
