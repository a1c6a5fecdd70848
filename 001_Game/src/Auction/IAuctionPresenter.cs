
/*
 * Declares the auction screen presenter: category search with a keyword, buying or unlisting an
 * entry by index, paging, and the player's own shop and its listing flow.
 */
namespace Game.Auction
{
    public interface IAuctionPresenter
    {
        void OnCloseClick();
        void OnClassicClick(int classicIndex,string keyWord);
        void OnClassicClickCancel();
        void OnAuctionItemBuy(int index);
        void OnAuctionItemUnlist(int index);
        void OnAnimalClick();
        void OnScissorsClick();
        void OnMyShopClick();
        void OnPrePageClick();
        void OnNextPageClick();
        void OnMyShopBackClick();
        void OnRecordClick();
        void OnListShopClick();
        void OnListShopClassicClick(int index);
        void OnListShopItemClick(int index);
        /// <summary>
        /// Lets the view read back the index of the selected listing item.
        /// </summary>
        int GetSelectItemIndex();
        void OnListShopConfirmClick();
    }
}
