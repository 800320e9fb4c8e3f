namespace AlvaDexApi
{
    /// <summary>
    /// The type code of a record on an AlvaDex pipe: after the command string comes this code as
    /// an int32, then the data of that type (PipeTools writes the records, NamedPipeClient reads
    /// them). Ready carries no data. Double is the name the client side uses for a single double.
    /// </summary>
    public enum AlvaDexDataType
    {
        Ready,
        ValueDouble,
        ValueDecimal,
        ValueComplex,
        ValueString,
        VectorDouble,
        VectorDecimal,
        VectorComplex,
        VectorString,
        MatrixDouble,
        MatrixDecimal,
        MatrixComplex,
        MatrixString,
        Double = ValueDouble
    }
}
