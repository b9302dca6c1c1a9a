using UnityEngine;

/// <summary>
/// What an outfit card asks of the screen that shows it (MatchMgr or MatchDisPlayMgr).
/// </summary>
public interface IMatchMgrInterface
{
    void matchBtnLogic(GameObject target);

    void closeAllModelShow();

    void set_matchItemSelf(matchItemSelf tempmatchItemSelf);

    string getClassName();
}
