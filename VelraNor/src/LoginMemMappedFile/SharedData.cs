/*
 * Value type pairing the uid currently logging in with its process ID.
 */
namespace VelraNor.LoginMemMappedFile 
{
    //共享内存文件还是结构体更方便，可以直接使用C#进行序列化，不费事
    public struct SharedData
    {
        public ulong LoginingUid { get; set; }//正在登录的实时uid
        public int LoginProcessId { get; set; }//正在登录的进程ID
    }
}
