namespace VelriNor {
    // shutter cable address
    public enum ShutterAddress    // assuming black cable connects directly to computer wiring
    {
        /// <summary>
        /// Each value is 16 plus the PFI number, so Shutter1 is 24 for PFI8.
        /// </summary>
        Shutter1 = 8 + 16,        // PFI8 gray
        Shutter2 = 16 + 9,        // PFI9 blue
        Shutter3 = 16 + 10,       // PFI10 white
        Shutter4 = 16 + 11        // PFI11 yellow
    }
}
