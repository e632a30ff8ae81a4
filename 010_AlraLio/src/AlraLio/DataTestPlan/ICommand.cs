/*
 * Contract for a tree of test-plan commands, each with a parent and indexed children, compiled
 * from text and then executed against a test-plan form.
 */
using System;

using System.Windows.Forms;





namespace AlraLio.DataTestPlan {
    public interface ICommand {
        void addCommandChild(ICommand objCommandChild);
        ICommand getParentCommand();
        String getTagCommand();
        int getIdCommand();
        String getKey();
        int getNumCommandChild();
        ICommand getCommandAt(int nIndexCommand);
        /// <summary>
        /// The current index is passed by ref, so an implementation can move the caller's position
        /// forward as it reads lines.
        /// </summary>
        bool compileCommand(String[] vecTotContentCommand, ref int nIndexCurr);
        int getIndexRowStartCommand();
        int getIndexRowEndCommand();
        bool executeCommand(FormTestPlan objFormTestPlanIn);
    }
}
