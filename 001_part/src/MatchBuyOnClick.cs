/*
 * Holds the purchase details for one colour swatch of a match and shows them when the swatch is
 * clicked. firstInit links the swatch to its MatchItemAssetmanger, which supplies the shared buy
 * button, the cloth label and the selected index. init2 hands over a BuyDataClass whose results
 * arrive later, and Update polls its IsLoadOk flag each frame to copy them in through UpdateInfo.
 * Clear puts the fields back to their loading defaults and hides the shared widgets.
 */
using UnityEngine;


public class MatchBuyOnClick : MonoBehaviour
{
    #region buyNeworigin
    public int index;
    public GameObject AssetItem;//元数据
    #endregion
    public UIButton buyBtn;
    public UILabel LabelCloth;
    public GameObject CycleRed;//被选中的色块
    public match_attribute curMatchCA;
    MatchItemAssetmanger curMatchItemAssetmanger = null;
    public void firstInit(MatchItemAssetmanger tempMatchItemAssetmanger, int tempindex, match_attribute curmatchCA)
    {
        this.curMatchItemAssetmanger = tempMatchItemAssetmanger;
        this.buyBtn = curMatchItemAssetmanger.Buybtn.GetComponent<UIButton>();
        this.LabelCloth = curMatchItemAssetmanger.ClothLabel.GetComponent<UILabel>();
        index = tempindex;
        this.curMatchCA = curmatchCA;
        // buycolor has three entries by default, so an index past its end throws; the empty catch
        // then leaves defaultColor at its previous value.
        try
        {
            defaultColor = curMatchCA.buycolor[index];

        }
        catch  {
        }
    }
    #region buyNeworigin
    public string clothName = string.Empty;
    public string buyURL = "https://shop.example/view_shop.htm";
    public string clothLbael = "加载中......";
    public string priceLabel = string.Empty;
    public bool isonsale = true;

    #endregion
    public bool IsNeedUpdate = false;
    public BuyDataClass curBuydataclass;

    public string defaultColor = string.Empty;
    /// <summary>
    /// Records this swatch as the selected index and moves the single CycleRed highlight under it
    /// at local origin. It shows the label text known so far, which is still the loading text until
    /// UpdateInfo has run.
    /// </summary>
    public void OnClick()
    {
        if (AssetItem != null)
        {
            AssetItem.GetComponent<MatchItemAssetmanger>().curBeselectIndex = index;
        }

        if (curMatchItemAssetmanger != null)
        {
            curMatchItemAssetmanger.setCycleRedFalse();
        }
        CycleRed.SetActive(true);
        CycleRed.transform.parent = this.transform;
        CycleRed.transform.localPosition = new Vector3(0f, 0f, 0f);
        LabelCloth.text = clothLbael;
        LabelCloth.gameObject.SetActive(true);
        buyBtn.gameObject.SetActive(true);
    }


    void Update()
    {
        // Polling ends once data arrives, because UpdateInfo clears IsNeedUpdate; if IsLoadOk
        // never turns true, the check repeats every frame.
        if (IsNeedUpdate)
        {
            if (curBuydataclass != null)
            {
                if (curBuydataclass.IsLoadOk)
                {
                    IsNeedUpdate = false;
                    UpdateInfo(curBuydataclass);
                }
            }
        }
    }
    public void init2(BuyDataClass buydataclass)
    {
        clothName = buydataclass.clothName;
        curBuydataclass = buydataclass;
        IsNeedUpdate = true;


    }
    public void UpdateInfo(BuyDataClass buydataclass)
    {
        IsNeedUpdate = false;
        curBuydataclass = buydataclass;
        clothLbael = buydataclass.clothLbael;
        priceLabel = buydataclass.priceLabel;
        buyURL = buydataclass.buyURL;
        isonsale = buydataclass.isonsale;
        if (AssetItem != null)
        {
            // Only the currently selected swatch writes to the shared label, so late results for
            // other swatches don't replace what is shown.
            if (index == AssetItem.GetComponent<MatchItemAssetmanger>().curBeselectIndex)
            {
                LabelCloth.text = buydataclass.clothLbael;
            }
        }
        clothName = buydataclass.clothName;
    }
    /// <summary>
    /// LabelCloth, buyBtn and CycleRed must be assigned, through firstInit or the inspector, before
    /// this runs.
    /// </summary>
    public void Clear()
    {
        curBuydataclass = null;
        IsNeedUpdate = false;
        buyURL = "https://shop.example/view_shop.htm";
        clothLbael = "加载中......";
        priceLabel = string.Empty;
        LabelCloth.text = clothLbael;
        LabelCloth.gameObject.SetActive(false);
        buyBtn.gameObject.SetActive(false);
        CycleRed.SetActive(false);
    }
}
