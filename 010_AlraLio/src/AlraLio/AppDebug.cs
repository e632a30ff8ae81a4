/*
 * Forwards module-tagged trace text to MyDebug subscribers; the constructor's empty handler lets
 * News raise it without a null check.
 */
namespace AlraLio
{
    public class AppDebug
    {
        public event Debug MyDebug;

        public AppDebug()
        {
            MyDebug = (AppEnv.AppModule Module, string Trace) => { };
        }

        //---- NewsDebug ----//

        public void News(AppEnv.AppModule Module, string Trace)
        {
            MyDebug(Module, Trace);
        }

    }
}
