using System;

namespace SolveVel.BlazorApp.Data
{
    /// <summary>
    /// A token that gets a new access token once the old one has expired.
    /// </summary>
    public class RefreshToken
    {
        public string Token { get; set; }
        public DateTime ExpirationDate { get; set; }
    }
}
