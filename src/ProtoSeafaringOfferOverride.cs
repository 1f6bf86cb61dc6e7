/// <summary>
/// Sets the rentable flag, and rewrites the id, on the seafaring offer record with this id. Missing
/// records are ignored.
/// </summary>
public class ProtoSeafaringOfferOverride : ProtoOverride
{
    public string id = string.Empty;
    public bool rentable;

	public override void Override(){

		ProtoSeafaringOffer protoSeafaringOffer = SVProtoDatabase.GetDataByTypeAndId<ProtoSeafaringOffer> (id);
		if (protoSeafaringOffer != null) {
			protoSeafaringOffer.id = id;
			protoSeafaringOffer.rentable = rentable;
		}

	}


}
