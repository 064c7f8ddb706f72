namespace SoldeTia
{
    public enum SoftVersion
    {
        C6C,//0
        C6M,//1
    }

    public enum WorkState
    {
        Work_Start,//0
        Working,//1
        Work_End,//2
    }
}
