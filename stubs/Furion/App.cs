// Stand-in for the Furion framework's App, which no registry serves:
// it hands out services from the running application's provider, which the host sets.
namespace Furion
{
    public static class App
    {
        /// <summary>
        /// The built application's services; the host sets it once the app is built.
        /// </summary>
        public static IServiceProvider RootServices { get; set; }

        public static T GetRequiredService<T>() where T : class => RootServices.GetRequiredService<T>();
    }
}
