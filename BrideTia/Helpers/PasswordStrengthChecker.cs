/*
 * Scores a password 0–100 as length × classes present (lower, upper, digit, listed symbol) × 2,
 * capped; 10 characters with 3 classes gives 60.
 */
using System;
using System.Linq;

namespace BrideTia.Helpers
{
    public class PasswordStrengthChecker
    {
        public int GeneratePasswordScore(string password)
        {
            int classes = (password.Any(char.IsLower) ? 1 : 0) + (password.Any(char.IsUpper) ? 1 : 0)
                + (password.Any(char.IsDigit) ? 1 : 0) + (password.Any(c => "@_!#$%^&*()<>?/|}{~:".IndexOf(c) >= 0) ? 1 : 0);
            return Math.Min(100, password.Length * classes * 2);
        }
    }
}
