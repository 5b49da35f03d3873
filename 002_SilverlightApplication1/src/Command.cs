/*
 * Defines a command message made of a command type, a target application name and a string
 * parameter, which is turned into JSON text and read back through the JsonSerializable base class.
 */
namespace SilverlightApplication1
{
    /// <summary>
    /// Values are set by hand and have gaps (2 is not used, and the second group starts at 500), so
    /// the JSON carries these numbers, not the declaration order.
    /// </summary>
    public enum CommandTypeEnum : int
        {
            RunApplication=1,
            StopApplication=3,
            ActivateCommunication=4,

            ChangeAppTabBtnLabel   = 5,
            BeginWait=6,
            EndWait  = 7,
            ActivateApp    = 8,
            ActivateAppAsPrevious  = 9,

            ZmenaLhc            = 500,
            ZmenaLhcMaj          = 501,
            ZmenaJprl         = 502,
            ZmenaKu         = 503,
            ZmenaParcely        = 504,
            MapMove             = 505,
            ZobrazInfoOParcele  = 506,
            ZobrazInfoOJprl     = 507,
            ZobrazInfoOLhc      = 508
        }


    public class Command : JsonSerializable<Command>
    {
        private CommandTypeEnum commandType;
        public CommandTypeEnum CommandType{ get { return commandType; } set { commandType = value; } }
        
        private string targetApplicationName;
        public string TargetApplicationName { get { return targetApplicationName; } set { targetApplicationName = value; } }
        
        private string commandParameter;
        public string CommandParameter{get { return commandParameter; } set { commandParameter = value; } }
    
    }
}
