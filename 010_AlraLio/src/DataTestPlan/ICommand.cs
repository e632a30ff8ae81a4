/*
 * Tree-structured test plan command: each node has a parent and indexed children, compiles from
 * text rows with a ref cursor into the row array, records its start and end rows, and executes
 * against a test plan form.
 */
using AlraLio;

namespace DataTestPlan
{
    public interface ICommand
    {
        void addCommandChild(ICommand objCommandChild);
        ICommand getParentCommand();

        string getTagCommand();
        int getIdCommand();
        string getKey();
        int getNumCommandChild();
        ICommand getCommandAt(int nIndexCommand);

        bool compileCommand(string[] vecTotContentCommand, ref int nIndexCurr);
        int getIndexRowStartCommand();
        int getIndexRowEndCommand();

        bool executeCommand(FormTestPlan objFormTestPlanIn);
    }
}
