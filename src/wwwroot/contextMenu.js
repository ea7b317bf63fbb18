// The script module that ContextMenuService imports: the sizes that place a menu.

// The element's rectangle in the window, as a plain object.
export function getBoundingClientRect(elementId) {
    const rect = document.getElementById(elementId).getBoundingClientRect();
    return {
        x: rect.x, y: rect.y, width: rect.width, height: rect.height,
        top: rect.top, right: rect.right, bottom: rect.bottom, left: rect.left
    };
}

// The window's inner size.
export function getDimensions() {
    return { width: window.innerWidth, height: window.innerHeight };
}
