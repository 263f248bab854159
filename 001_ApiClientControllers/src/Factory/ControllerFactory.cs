using ApiClient.Controllers;

namespace ApiClient.Factory
{
    /// <summary>
    /// Gives the controller of an entity type: its own controller when ApiClient has one
    /// (TituloDTO -> TituloController, ClienteDTO -> ClientesController), otherwise a plain
    /// ControllerBase&lt;T&gt; on the route named after the entity. It never fails for a type,
    /// even one outside Dominio such as the PDV's ItemVenda.
    /// </summary>
    public static class ControllerFactory
    {
        public static IController<T> GetController<T>() where T : class
        {
            var type = typeof(ControllerFactory).Assembly.GetTypes()
                .FirstOrDefault(t => !t.IsAbstract && !t.IsGenericType && t.IsSubclassOf(typeof(ControllerBase<T>)))
                ?? typeof(ControllerBase<T>);
            return (IController<T>)Activator.CreateInstance(type, ApiHandler.Client, ApiHandler.Logger)!;
        }
    }
}
