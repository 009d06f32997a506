namespace Next.Ipp.Image
{
    public unsafe struct MaskData
    {
        public byte* Data;
        public int Width;
        public int Height;
    }
}
