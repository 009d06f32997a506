namespace Next.Ipp.Image
{
    public enum eComparison
    {
        Less = 0,
        LessEqual,
        Equal,
        GreaterEqual,
        Greater
    }
}
