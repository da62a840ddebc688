// Stand-in for the host program's assembly CYLATRO.Infrastructure: the module contract and the
// IoC registrar, handing on to Microsoft.Extensions.DependencyInjection.
using Microsoft.Extensions.DependencyInjection;

namespace CYLATRO.Infrastructure.Modularity
{
    /// <summary>
    /// Ein Modul, das der Host initialisiert und beendet
    /// </summary>
    public interface IModule
    {
        void Initialize();

        void Shutdown();
    }
}

namespace CYLATRO.Infrastructure.Ioc
{
    /// <summary>
    /// Registriert Typen im IoC-Container
    /// </summary>
    public interface ITypeRegistrar
    {
        /// <summary>
        /// Registriert <typeparamref name="TTo"/> als eine geteilte Instanz für <typeparamref name="TFrom"/>.
        /// </summary>
        void RegisterTypeInstance<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;

        /// <summary>
        /// Registriert <typeparamref name="T"/>, bei jeder Auflösung neu erzeugt.
        /// </summary>
        void RegisterType<T>() where T : class;
    }

    /// <summary>
    /// Der Registrar des Hosts
    /// </summary>
    public class TypeRegistrar : ITypeRegistrar
    {
        private readonly ServiceCollection _services = new ServiceCollection();

        private ServiceProvider _provider;

        public void RegisterTypeInstance<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
        {
            _services.AddSingleton<TFrom, TTo>();
            _provider = null;
        }

        public void RegisterType<T>() where T : class
        {
            _services.AddTransient<T>();
            _provider = null;
        }

        /// <summary>
        /// Löst einen registrierten Typ auf.
        /// </summary>
        public T Resolve<T>() => (_provider ??= _services.BuildServiceProvider()).GetRequiredService<T>();
    }
}
