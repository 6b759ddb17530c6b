namespace BrainO.Pages.MathGameLongPress
{
    /// <summary>
    /// The four operations of the math game. ToString() is the operator symbol, which the page
    /// both shows and switches on.
    /// </summary>
    public class OperationType
    {
        public static readonly OperationType Addition = new OperationType("+");
        public static readonly OperationType Subtract = new OperationType("-");
        public static readonly OperationType Multiplication = new OperationType("X");
        public static readonly OperationType Division = new OperationType("/");

        private readonly string symbol;

        private OperationType(string symbol)
        {
            this.symbol = symbol;
        }

        public override string ToString()
        {
            return symbol;
        }
    }
}
