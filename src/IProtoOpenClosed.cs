// A game-data entry whose building shows an open or a closed look, as its expression says.
public interface IProtoOpenClosed
{
    ProtoExpression openExpression { get; set; }
}
