// Stands in for Firebase's Unity SDK (Firebase.Auth): a sign-in service, plain stand-in.
// Accounts are kept in memory; failures come back as faulted tasks holding a FirebaseException.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class FirebaseUser
    {
        internal string password;
        internal bool verified;

        public string UserId { get; internal set; }
        public string Email { get; internal set; }
        public bool IsEmailVerified { get { return verified; } }

        // The verification mail is "read" at once: the account is verified.
        public Task SendEmailVerificationAsync()
        {
            verified = true;
            return Task.CompletedTask;
        }
    }

    public class FirebaseAuth
    {
        static readonly FirebaseAuth defaultInstance = new FirebaseAuth();
        public static FirebaseAuth DefaultInstance { get { return defaultInstance; } }

        static int nextUserId;
        readonly Dictionary<string, FirebaseUser> accounts = new Dictionary<string, FirebaseUser>(StringComparer.OrdinalIgnoreCase);

        public event EventHandler StateChanged;
        public FirebaseUser CurrentUser { get; private set; }

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            // Any non-empty email and password are accepted in this stub, unlike Firebase, which
            // also rejects a malformed address or a password shorter than six characters.
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
                return fail<FirebaseUser>(1, "An email address and a password must be given.");
            if (accounts.ContainsKey(email))
                return fail<FirebaseUser>(8, "The email address is already in use by another account.");
            // User ids here are sequential, while Firebase gives random ones.
            FirebaseUser user = new FirebaseUser { UserId = "uid" + (++nextUserId).ToString("D6"), Email = email, password = password };
            accounts[email] = user;
            signIn(user);
            return Task.FromResult(user);
        }

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            FirebaseUser user;
            if (email == null || !accounts.TryGetValue(email, out user))
                return fail<FirebaseUser>(14, "There is no user record corresponding to this identifier.");
            if (user.password != password)
                return fail<FirebaseUser>(12, "The password is invalid.");
            signIn(user);
            return Task.FromResult(user);
        }

        public Task SendPasswordResetEmailAsync(string email)
        {
            if (email == null || !accounts.ContainsKey(email))
                return fail<object>(14, "There is no user record corresponding to this identifier.");
            // No mail is sent in this stub, unlike Firebase, which emails a reset link; only an
            // unknown address fails.
            return Task.CompletedTask;
        }

        public void SignOut()
        {
            if (CurrentUser == null) return;
            CurrentUser = null;
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        void signIn(FirebaseUser user)
        {
            CurrentUser = user;
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        static Task<T> fail<T>(int code, string message)
        {
            return Task.FromException<T>(new FirebaseException(code, message));
        }

        internal void reset()
        {
            accounts.Clear();
            CurrentUser = null;
            StateChanged = null;
        }
    }
}
