// Browser-side helpers for the admin screens, called from App's inline scripts and from the
// components through JS interop. Every function is safe to call at any time.
window.peltedorAdminSession = (function () {
    // The same keys TokenStore reads in the WebAssembly client.
    var tokenKeys = ['peltedor-admin-access-token', 'peltedor-admin-refresh-token', 'peltedor-admin-token-expiry'];

    return {
        initErrorLogging: function () { },

        // Until the login call is wired here, a submit is only kept from putting the password
        // into the address bar.
        bindLoginForm: function () {
            var form = document.getElementById('admin-login-form');
            if (form && !form.dataset.bound) {
                form.dataset.bound = 'true';
                form.addEventListener('submit', function (e) { e.preventDefault(); });
            }
        },

        watchReconnect: function () { },

        syncRouteClass: function () {
            document.documentElement.classList.toggle(
                'admin-login-route',
                window.location.pathname.toLowerCase().endsWith('/admin/login'));
        },

        clearAuthToken: function () {
            tokenKeys.forEach(function (key) { localStorage.removeItem(key); });
        },

        hideLoading: function () {
            var overlay = document.getElementById('blazor-loading');
            if (overlay) overlay.classList.remove('show');
        },

        setContext: function () { }
    };
})();
