// Offer states as the friends' trading cells name them (the numbers SeafarerOffer.status holds).
public static class OfferStatus
{
    public const int ACTIVE = (int)SeafarerOffer.OfferStatus.Selling;
    public const int SOLD = (int)SeafarerOffer.OfferStatus.Sold;
}
