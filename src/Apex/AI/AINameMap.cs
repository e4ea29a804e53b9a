/*
 * Keeps a fixed set of Guid values under readable field names, so other code can refer to each one
 * by name instead of repeating its literal text. The class has no methods and no other state;
 * every field is static and read-only, and is set once when the type is initialized.
 */
namespace Apex.AI
{
    using System;

    public static class AINameMap
    {
        /// <summary>
        /// Guid cannot be declared const, so static readonly is used; a malformed string here would
        /// make type initialization throw a TypeInitializationException.
        /// </summary>
        public static readonly Guid MovementLemur = new Guid("16E51681-4BF8-4708-A03E-E2B8980254AD");
        public static readonly Guid MovementMeerkat = new Guid("BD1D762E-9ABF-4B2C-8A3F-E9C6A0922443");
        public static readonly Guid MovementRedPanda = new Guid("6A9CDA88-E7F9-4316-A4BB-AE5774FAC308");
        public static readonly Guid MovementSlowLoris = new Guid("BC8D5D09-CAC9-4B33-B555-C7562C6CDAB6");
        /// <summary>
        /// Every field holds a distinct value, and comparisons against them use Guid value
        /// equality.
        /// </summary>
        public static readonly Guid PlayerAction = new Guid("5B52E758-014E-4588-A5C3-6AA304D08252");
        public static readonly Guid PlayerActionMeerkat = new Guid("CF74790B-D3E9-472E-8912-9295797E61DA");
        public static readonly Guid PlayerActionRedPanda = new Guid("BD054D32-8568-457A-9CE6-C747CBB4CE5D");
        public static readonly Guid PlayerActionSlowLoris = new Guid("14FFABE6-628A-40DF-A8FF-3800BD392F20");
        public static readonly Guid PlayerMovement = new Guid("436E5D99-02C3-429A-B2E2-7A2835E74C60");
        public static readonly Guid PlayerMovementRedPanda = new Guid("962A288A-D101-418A-84F6-41B2F16AE81B");
        public static readonly Guid PlayerMovementSlowLoris = new Guid("C1C37055-A0DE-4CA3-A9B9-500C30BA194C");
        public static readonly Guid PlayerMovementWarrior = new Guid("43291728-2BE7-4BAB-96AD-7994BD41C3EF");
        public static readonly Guid PlayerScanner = new Guid("24728D18-BCD9-4166-87C6-EBA3A1EF8123");
    }
}
