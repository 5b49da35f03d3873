namespace SilverlightApplication1.ServiceReference1
{
    /// <summary>
    /// The data contract of the service reference; IService1 passes it, and no caller uses a
    /// member of it.
    /// </summary>
    public class CompositeType
    {
    }
}
