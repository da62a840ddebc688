using CYLATRO.Infrastructure.Ioc;
using CYLATRO.Infrastructure.Modularity;
using CYLATRO.Wawi.UsageData.BusinessLogic;
using CYLATRO.Wawi.UsageData.Contracts;
using CYLATRO.Wawi.UsageData.Contracts.Model.Web;
using CYLATRO.Wawi.UsageData.Provider;
using CYLATRO.Wawi.UsageData.Repository;

namespace CYLATRO.Wawi.UsageData
{
    /// <summary>
    /// Modul zum registrieren der Komponenten <see cref="IUsageService"/>
    /// </summary>
    public class UsageDataModule : IModule
    {
        /// <summary>
        /// Kept from construction until Initialize, because the container calls Initialize later.
        /// </summary>
        private readonly ITypeRegistrar _typeRegistrar;

        /// <summary>
        /// Dateiname der Komponente
        /// </summary>
        public static string FileName => typeof(UsageDataModule).Assembly.Location;

        /// <summary>
        /// Name der Komponente
        /// </summary>
        public static string Name => "UsageDataModule";

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="typeRegistrar">Instanz des TypeRegistrar,<see cref="ITypeRegistrar"/> </param>
        public UsageDataModule(ITypeRegistrar typeRegistrar)
        {
            _typeRegistrar = typeRegistrar;
        }

        /// <summary>
        /// Registriert Komponenten im IoC-Container
        /// </summary>
        private void RegisterTypes(ITypeRegistrar typeRegistrar)
        {
            // These registrations mirror the objects built by hand in UsageService's private
            // constructor; keep both in step.
            typeRegistrar.RegisterTypeInstance<IUsageService, UsageService>();
            typeRegistrar.RegisterTypeInstance<Contracts.Repository.IDatabaseContext, DatabaseContext>();
            // RepositoryContext is registered without an interface because DatabaseContext takes
            // the concrete type.
            typeRegistrar.RegisterType<RepositoryContext>();
            typeRegistrar.RegisterTypeInstance<Contracts.Repository.IUsageDataRepository, UsageDataRepository>();
            typeRegistrar.RegisterTypeInstance<Contracts.Provider.IUsageDataProvider, UsageDataProvider>();
            typeRegistrar.RegisterTypeInstance<IHttpClientFactory, HttpClientFactory>();
            typeRegistrar.RegisterTypeInstance<Contracts.BusinessLogic.ICalculateUrgency, CalculateUrgency>();
        }

        /// <summary>
        /// Wird vom IoC-Container aufgerufen um das Modul zu initialisieren
        /// </summary>
        public void Initialize()
        {
            // Registration happens only here, so no component of this module can be resolved
            // before Initialize runs.
            RegisterTypes(_typeRegistrar);
        }

        /// <summary>
        /// Wird vom IoC-Container aufgerufen um das Modul zu beenden
        /// </summary>
        public void Shutdown()
        {
            // Nothing to do here
        }
    }
}
