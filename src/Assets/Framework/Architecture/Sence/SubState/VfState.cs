/*
 * Extends CustomState with two QFramework actions, one tied to entering and one to exiting.
 */
using QFramework;

public class VfState:CustomState
{
    public IAction enterAct;
    public IAction exitAct;
}
