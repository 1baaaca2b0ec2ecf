// Stand-in for the Elnotec PayLib wallet library (Elnotec.PayLib.Transaction.WalletService): the kinds
// of wallet server, as the uint codes that Server.Request takes. The rest of Elnotec is in src/Elnotec.
namespace Elnotec.PayLib.Transaction
{
    public static class WalletService
    {
        public static class WsType
        {
            /// <summary>The game's own server.</summary>
            public const uint SelfGameServer = 1;
        }
    }
}
