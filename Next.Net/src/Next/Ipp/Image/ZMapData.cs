namespace Next.Ipp.Image
{
    public unsafe struct ZMapData
    {
        public float* Data;
        public int Width;
        public int Height;
    }
}
