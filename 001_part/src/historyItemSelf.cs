/*
 * One row in the search history list. Clicking the row removes its term and adds it again, then
 * puts the term into SearchInput and focuses the input. The X button removes the term and rebuilds
 * the list.
 */
using UnityEngine;

public class historyItemSelf : MonoBehaviour
{
    public GoodsSearchMgr _goodsSearchMgr;
    public UILabel mainLabel;

    private void Start()
    {

    }

    private void Update()
    {
    }
    public void toInit(GoodsSearchMgr temp_goodsSearchMgr , string msg)
    {
		this._goodsSearchMgr = temp_goodsSearchMgr;
        this.mainLabel.text = msg;
    }
    private void OnClick()
    {
		// Removing first keeps the re-added term from appearing twice.
		this._goodsSearchMgr.G_removeSearchHistory(this.mainLabel.text);
		this._goodsSearchMgr.G_addSearchHistory(this.mainLabel.text);
		this._goodsSearchMgr.SearchInput.value = this.mainLabel.text;
		this._goodsSearchMgr.SearchInput.isSelected = true;
    }
    
    public void X_OnClick()
    {
		this._goodsSearchMgr.G_removeSearchHistory(this.mainLabel.text);
		this._goodsSearchMgr.GenerateHistroy();
    }
}
