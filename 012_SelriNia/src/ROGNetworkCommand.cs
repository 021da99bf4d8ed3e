/*
 * Plain holder that pairs a command code and a data type with an untyped parameter; nothing here
 * checks that Param matches DataType.
 */
namespace SelriNia
{
    public class ROGNetworkCommand
    {
        public ROG_GAMING_CENTER_COMMAND Command;
        public DATATYPE DataType;
        public object Param;

        public ROGNetworkCommand()
        {

        }
        public ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND command, DATATYPE datatype, object param)
        {
            Command = command;
            DataType = datatype;
            Param = param;
        }
    }
}
