/*
 * Observer contract: observers register a delegate that receives a list of wizard info arguments,
 * while Notify takes a single argument.
 */
using System.Collections.Generic;

namespace AlraLio.Forms
{
    public delegate void delWizardInfoObserver(object sender, List<WizardInfoEventArgs> e);

    public interface IWizardSelectSubjet
    {
        event delWizardInfoObserver _WizInfoInfoEvt;

        void RegisterObserver(delWizardInfoObserver obs);
        void UnregisterObserver(delWizardInfoObserver obs);
        void Notify(WizardInfoEventArgs args);
    }
}
